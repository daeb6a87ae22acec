namespace WeltaVan
{
	using UnityEngine;

	public static class BoundsExtensions
	{
		/// <summary>
		/// Gets the center point of the bottom plane of this bounds
		/// </summary>
		public static Vector3 BottomCenter( this Bounds self )
		{
			// A bounds with center (1,2,3) and extents (1,1,1) gives (1,1,3).
			return new Vector3( self.center.x, self.min.y, self.center.z );
		}

		/// <summary>
		/// Gets the center point of the top plane of this bounds
		/// </summary>
		public static Vector3 TopCenter( this Bounds self )
		{
			// With the same bounds this gives (1,3,3).
			return new Vector3( self.center.x, self.max.y, self.center.z );
		}
	}

}
