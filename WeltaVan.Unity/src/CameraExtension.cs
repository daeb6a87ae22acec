namespace WeltaVan
{
	using UnityEngine;

	public static class CameraExtension
	{
		public static void SetVanishingPoint( this Camera cam, Vector2 perspectiveOffset )
		{
			var mat = cam.projectionMatrix;

			// Recovers the near-plane frustum size from m00 = 2n/width. With near 0.3 and m00 1.5,
			// width is 0.4.
			var originalWidth = 2f * cam.nearClipPlane / mat.m00;
			var originalHeight = 2f * cam.nearClipPlane / mat.m11;


			// The offset is in near-plane units. A positive x moves the whole frustum left while
			// keeping its size.
			var left = -originalWidth / 2f - perspectiveOffset.x;
			var right = left + originalWidth;
			var bottom = -originalHeight / 2f - perspectiveOffset.y;
			var top = bottom + originalHeight;
			//pass PerspectiveOffCenter() the same clipping planes the camera is currently using
			cam.projectionMatrix = PerspectiveOffCenter( left, right, bottom, top, cam.nearClipPlane, cam.farClipPlane );
		}
		/// <summary>
		/// Builds an off-center perspective matrix from near-plane bounds. Column 2 holds the skew
		/// terms a and b, which are zero for a centered frustum.
		/// </summary>
		static Matrix4x4 PerspectiveOffCenter( float left, float right, float bottom, float top, float near, float far )
		{
			float x = ( 2f * near ) / ( right - left );
			float y = ( 2f * near ) / ( top - bottom );
			float a = ( right + left ) / ( right - left );
			float b = ( top + bottom ) / ( top - bottom );
			float c = -( far + near ) / ( far - near );
			float d = -( 2f * far * near ) / ( far - near );
			float e = -1f;

			var mat = new Matrix4x4();
			mat[0, 0] = x;
			mat[0, 1] = 0f;
			mat[0, 2] = a;
			mat[0, 3] = 0f;

			mat[1, 0] = 0f;
			mat[1, 1] = y;
			mat[1, 2] = b;
			mat[1, 3] = 0f;

			mat[2, 0] = 0f;
			mat[2, 1] = 0f;
			mat[2, 2] = c;
			mat[2, 3] = d;

			mat[3, 0] = 0f;
			mat[3, 1] = 0f;
			mat[3, 2] = e;
			mat[3, 3] = 0f;

			return mat;
		}

		/// <summary>
		/// Creates an off-axis projection matrix that renders only a specified rectangle of the screen
		/// Or in other words the camera renders to a specified Rect of the camera's normal rendering (fx defined by Camera.rect)
		/// </summary>
		/// <param name="self">The Camera Component</param>
		/// <param name="r">The normalized screenspace Rect defining the part of the camera's rendering which should be rendered on screen</param>
		public static void SetScissorRect( this Camera self, Rect r )
		{
			// Clips the rect to the unit square. x -0.2 with width 0.5 becomes x 0 with width 0.3.
			if ( r.x < 0 )
			{
				r.width += r.x;
				r.x = 0;
			}

			if ( r.y < 0 )
			{
				r.height += r.y;
				r.y = 0;
			}

			r.width = Mathf.Min( 1 - r.x, r.width );
			r.height = Mathf.Min( 1 - r.y, r.height );

			// Resetting to the full rect first captures the projection before any viewport
			// scaling.
			self.rect = new Rect( 0, 0, 1, 1 );
			self.ResetProjectionMatrix();
			Matrix4x4 p = self.projectionMatrix;
			self.rect = r;

			// Scales by 1/width and 1/height, then shifts by the rect origin. For r = (0.5, 0,
			// 0.5, 1), x is scaled by 2 and offset by 1 - 2 = -1, so only the right half of the
			// normal view fills the viewport.
			Matrix4x4 camMatrix = Matrix4x4.TRS( new Vector3( 1 / r.width - 1, 1 / r.height - 1, 0 ), Quaternion.identity, new Vector3( 1 / r.width, 1 / r.height, 1 ) );
			Matrix4x4 trans = Matrix4x4.TRS( new Vector3( -r.x * 2 / r.width, -r.y * 2 / r.height, 0 ), Quaternion.identity, Vector3.one );

			self.projectionMatrix = trans * camMatrix * p;
		}
	}
}
