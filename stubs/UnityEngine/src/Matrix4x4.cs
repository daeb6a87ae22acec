// Stands in for the Unity engine: a 4x4 matrix, fields kept column by column.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Only m00 and m11 are public here, and MultiplyPoint is internal; in Unity all sixteen fields
	/// and MultiplyPoint are public.
	/// </summary>
	public struct Matrix4x4
	{
		public float m00;
		internal float m10, m20, m30, m01;
		public float m11;
		internal float m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

		public float this[int row, int column]
		{
			get { return Unsafe.Add(ref m00, row + column * 4); }
			set { Unsafe.Add(ref m00, row + column * 4) = value; }
		}

		/// <summary>Translation times rotation times scale.</summary>
		public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
		{
			var m = new Matrix4x4();
			var columns = new[] { Quaternion.Rotate(rotation, new Vector3(scale.x, 0, 0)), Quaternion.Rotate(rotation, new Vector3(0, scale.y, 0)), Quaternion.Rotate(rotation, new Vector3(0, 0, scale.z)), position };
			for (int c = 0; c < 4; c++)
			{
				m[0, c] = columns[c].x;
				m[1, c] = columns[c].y;
				m[2, c] = columns[c].z;
			}
			m.m33 = 1;
			return m;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var m = new Matrix4x4();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					for (int k = 0; k < 4; k++)
						m[r, c] += a[r, k] * b[k, c];
			return m;
		}

		/// <summary>Transforms a point and divides by w.</summary>
		internal Vector3 MultiplyPoint(Vector3 p)
		{
			var v = new float[4];
			for (int r = 0; r < 4; r++)
				v[r] = this[r, 0] * p.x + this[r, 1] * p.y + this[r, 2] * p.z + this[r, 3];
			return new Vector3(v[0], v[1], v[2]) / v[3];
		}
	}
}
