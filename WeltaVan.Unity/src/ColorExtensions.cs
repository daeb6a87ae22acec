/*
 * Formats a color as lowercase "#rrggbbaa" hex, for example opaque red as "#ff0000ff". A Color is
 * converted to Color32 first, so each channel is one byte.
 */
namespace WeltaVan
{
	using UnityEngine;

	public static class ColorExtensions
	{
		public static string Hex( this Color32 self )
		{
			return "#{0:X2}{1:X2}{2:X2}{3:X2}".FormatX( self.r, self.g, self.b, self.a ).ToLower();
		}

		public static string Hex( this Color self )
		{
			return ( ( Color32 ) self ).Hex();
		}
	}
}
