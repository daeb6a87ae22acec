/*
 * A textured quad named after its main texture, sized from the texture's pixel dimensions.
 */
using UnityEngine;

namespace WeltaVan {
	public class Sprite : Plane {
		public Sprite(MaterialX materialX, bool normalized = false) {
			gameObject.name += "-" + materialX.MainTex;
			var material = materialX.ToMaterial();

			gameObject.renderer.material = material;

			float width = material.mainTexture.width;
			float height = material.mainTexture.height;

			// Normalising makes the longer side 1. A 256×128 texture gives 1×0.5 instead of
			// 256×128.
			if (normalized) {
				var scale = 1f / Mathf.Max(width, height);
				width *= scale;
				height *= scale;
			}
			// This scales the mesh vertices, not the transform's localScale.
			gameObject.transform.ScaleInternal(new Vector3(width, height, 1));
		}
	}
}
