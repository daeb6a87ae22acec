/*
 * Computes a rect's area as width times height, for example 6 for a rect 2 wide and 3 high.
 */
namespace WeltaVan
{
	using UnityEngine;

	public static class RectExtensions
	{
		public static float Area( this Rect self )
		{
			return self.width * self.height;
		}
	}
}
