/*
 * Base for mesh objects: it sets up the mesh's normals and bounds, then attaches a renderer and a
 * filter that holds it.
 */
using WeltaVan;
using UnityEngine;

namespace WeltaVan {
	public abstract class Polygon : VelrotoObject
	{
		protected Polygon(Mesh mesh) {
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();

			gameObject.AddComponent<MeshRenderer>();
			var filter = gameObject.AddComponent<MeshFilter>();
			filter.mesh = mesh;
		}
	}
}
