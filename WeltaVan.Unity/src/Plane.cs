/*
 * A square quad of side 1, centred on the origin in the z = 0 plane, with UVs covering the whole
 * texture. Data is static so its mesh can go to the base constructor.
 */
using UnityEngine;

namespace WeltaVan {
	public class Plane : Polygon {
		protected static Mesh Data() {
			var mesh = new Mesh();
			var size = 0.5f;

			mesh.vertices = new Vector3[] {
				new Vector3(-size, +size, 0f), new Vector3(+size, +size, 0f),
				new Vector3(+size, -size, 0f), new Vector3(-size, -size, 0f)
			};

			mesh.uv = new Vector2[] {
				new Vector2(0f, 1f), new Vector2(1f, 1f),
				new Vector2(1f, 0f), new Vector2(0f, 0f)
			};

			// Two triangles split the quad along its diagonal from top-left to bottom-right.
			mesh.triangles = new int[] {
				0, 1, 2,
				0, 2, 3
			};

			return mesh;
		}

		public Plane() : base(Data()) {

		}
	}
}
