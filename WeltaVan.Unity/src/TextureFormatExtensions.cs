/*
 * Reports whether a texture format carries alpha. The switch covers nine formats; any other format
 * throws NotImplementedException, and that exception reaches MaterialX when it builds a material
 * from such a texture.
 */
using UnityEngine;

namespace WeltaVan{

	public static class TextureFormatExtensions{
		public static bool HasAlpha(this TextureFormat self){
			switch(self){
				case TextureFormat.Alpha8:
					return true;
				case TextureFormat.ARGB4444:
					return true;
				case TextureFormat.ARGB32:
					return true;
				case TextureFormat.RGB24:
					return false;
				case TextureFormat.DXT1:
					return false;
				case TextureFormat.DXT5:
					return true;
				case TextureFormat.RGBA32:
					return true;
				case TextureFormat.RGB565:
					return false;
				case TextureFormat.ETC_RGB4:
					return false;
				default:
					throw new System.NotImplementedException();
			}
		}
	}
}
