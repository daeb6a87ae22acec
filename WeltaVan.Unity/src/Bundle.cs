/*
 * Returns the root folder for streaming assets on the running platform. Android gets a jar URL
 * into the package's assets folder, iPhone gets the Raw folder under the data path, and every
 * other platform gets StreamingAssets under the data path.
 */
namespace WeltaVan
{
	using System.IO;
	using UnityEngine;

	public class Bundle
	{
		public static string RootPath
		{
			get
			{
				switch (Application.platform)
				{
					case RuntimePlatform.OSXWebPlayer:
					case RuntimePlatform.WindowsWebPlayer:
					case RuntimePlatform.WebGLPlayer:
						return Path.Combine( Application.dataPath, "StreamingAssets" );

					case RuntimePlatform.Android:
						return "jar:file://" + Application.dataPath + "!/assets/";

					case RuntimePlatform.IPhonePlayer:
						return Path.Combine( Application.dataPath, "Raw" );

					default:
						return Path.Combine( Application.dataPath, "StreamingAssets" );
				}
			}
		}

	}
}
