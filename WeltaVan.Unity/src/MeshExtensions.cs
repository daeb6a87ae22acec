/*
 * Writes vertices into the shared mesh, which changes every user of it, then recomputes bounds.
 */
using UnityEngine;

namespace WeltaVan {
	public static class MeshExtensions {
		public static void AssignVertices(this MeshFilter mesh, Vector3[] vertices) {
			mesh.sharedMesh.vertices = vertices;
			mesh.sharedMesh.RecalculateBounds();
		}
	}
}
