/*
 * Zeroes stick input up to Deadzone and rescales the rest to full length in the same direction.
 * For example, magnitude 0.625 gives half length, which is then multiplied by the frame time.
 */
namespace WeltaVan
{
	using UnityEngine;

	public static class AxisXY
	{
		public const float Deadzone = 0.25f;

		public static Vector2 Adjust( Vector2 input )
		{
			var v = Mathf.InverseLerp( Deadzone, 1f, input.magnitude );
			v = Mathf.Clamp01( v );
			input = Vector2.Lerp( Vector2.zero, input.normalized, v );
			return input * Time.deltaTime;
		}
	}
}
