/*
 * Component-wise quaternion helpers: vector view, length, normalisation, and rotation about an
 * axis.
 */
using UnityEngine;

namespace WeltaVan{
	public static class QuaternionExtensions{
		public static Vector4 ToVector4(this Quaternion self){
			return new Vector4(self.x, self.y, self.z, self.w);
		}

		public static float Magnitude(this Quaternion self){
			return Mathf.Sqrt(
				self.w * self.w + 
				self.x * self.x +
				self.y * self.y +
				self.z * self.z
			);
		}

		public static Quaternion Normalized(this Quaternion self){
			float mag = self.Magnitude();
			return new Quaternion(
				self.x / mag,
				self.y / mag,
				self.z / mag,
				self.w / mag
			);
		}

		/// <summary>
		/// Builds an axis-angle quaternion from the half angle and multiplies it on the left of
		/// self. The axis should be unit length. Example: axis (0,1,0), angle π gives (0,1,0,0), a
		/// half turn about y.
		/// </summary>
		public static Quaternion RotatedBy(this Quaternion self, Vector3 axis, float radian){
			radian /= 2.0f;
			float sin = Mathf.Sin(radian);
			float cos = Mathf.Cos(radian);
			return new Quaternion(axis.x*sin, axis.y*sin, axis.z*sin, cos) * self;
		}
	}
}
