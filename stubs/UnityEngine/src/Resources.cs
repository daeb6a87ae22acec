// Stands in for the Unity engine: game assets. There is no art here, so any path gives a blank asset of the asked type.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(GameObject)); }

		/// <summary>The same blank asset for the same path and type each time; it is named after the file.</summary>
		public static Object Load(string path, Type type)
		{
			Object asset;
			var key = type.FullName + ":" + path;
			if (!loaded.TryGetValue(key, out asset))
			{
				var name = path.Substring(path.LastIndexOf('/') + 1);
				asset = type == typeof(GameObject) ? GameObject.Blank(name, true) : (Object)Activator.CreateInstance(type, true);
				asset.name = name;
				loaded[key] = asset;
				// Blank art is drawn with a blank texture of its own name.
				var art = asset as GameObject;
				if (art != null) art.renderer.sharedMaterial.mainTexture = (Texture)Load(path, typeof(Texture2D));
			}
			return asset;
		}
	}
}
