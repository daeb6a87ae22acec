using UnityEngine;

namespace WeltaVan {
	public static partial class TransformExtensions {
		/// <summary>
		/// Moves the object by offset (world space) and the vertices back by the same shift in the
		/// object's own space, so the drawn mesh stays in place and only the origin shifts.
		/// </summary>
		public static void MovePivot(this Transform transform, Vector3 offset) {
			transform.position += offset;
			offset = transform.InverseTransformPoint(transform.position - offset);
			foreach (var mesher in transform.gameObject.GetComponents<MeshFilter>()) {
				var vertices = mesher.sharedMesh.vertices;
				for (int i = 0; i < vertices.Length; i++) {
					vertices[i] += offset;
				}

				mesher.AssignVertices(vertices);
			}
		}

		/// <summary>
		/// Bakes the scale into the vertices and leaves the transform's scale untouched.
		/// </summary>
		public static void ScaleInternal(this Transform transform, Vector3 amount) {
			foreach (var mesher in transform.gameObject.GetComponents<MeshFilter>()) {
				var vertices = mesher.sharedMesh.vertices;
				for (int i = 0; i < vertices.Length; i++) {
					vertices[i].Scale(amount);
				}
				mesher.AssignVertices(vertices);
			}
		}
	}
}
