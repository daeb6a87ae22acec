/*
 * Shows progress by shrinking a "full" mesh and clipping its UVs, so only the filled part of its
 * texture is drawn. The constructor records the start position and a pivot offset for the chosen
 * mode. Every Progress set then rebuilds the UVs and scale and moves the mesh so the fixed edge or
 * centre stays in place.
 */
using System;
using WeltaVan;
using UnityEngine;

namespace WeltaVan {
	public class ProgressBar : VelrotoObject {

		public enum EmptyCenter {
			BOTTOM,
			SIDES
		}

		protected MeshFilter Full;

		protected EmptyCenter Center;

		protected Vector3 InitialPosition;

		protected Vector3 Pivot;

		protected float progress;

		protected Vector2[] AlphaUV = new Vector2[4];

		public ProgressBar(GameObject full, EmptyCenter center) : base(full, wrapper: true) {
			Full = full.GetComponent<MeshFilter>();
			Center = center;
			InitialPosition = full.transform.localPosition;
			var bounds = full.Bounds();

			switch (Center) {
				case EmptyCenter.BOTTOM:
					// The vertical distance from the centre down to the bottom edge, so it is
					// negative. SIDES uses zero, so the bar shrinks toward its centre.
					Pivot = new Vector3(0, bounds.min.y - bounds.center.y, 0);
					break;
				case EmptyCenter.SIDES:
					Pivot = Vector3.zero;
					break;
				default:
					throw new NotImplementedException(Center.ToString());
			}
		}

		public ProgressBar(string EmptyTextureName, string FullTextureName) {
			// Any EmptyCenter value other than BOTTOM or SIDES throws here.
			throw new NotImplementedException("Did not implement EmptyCenter");
		}

		public float Progress {
			get {
				return progress;
			}
			set {
				// Values outside 0..1 are clamped before storing; until the first set, the mesh is
				// left unchanged.
				value = Mathf.Clamp01(value);
				progress = value;
				var missing = 1f - progress;

				switch (Center) {
					case EmptyCenter.SIDES:
						// With progress 0.6, missing is 0.4 and innerMissing is 0.2. The UVs span
						// x 0.2 to 0.8 and the x scale is 0.6.
						var innerMissing = missing / 2;
						AlphaUV[0] = new Vector2(innerMissing, 1);
						AlphaUV[1] = new Vector2(1 - innerMissing, 1);
						AlphaUV[2] = new Vector2(1 - innerMissing, 0);
						AlphaUV[3] = new Vector2(innerMissing, 0);

						Full.gameObject.transform.localScale = new Vector3(progress, 1, 1);

						break;
					case EmptyCenter.BOTTOM:
						// The corners run top-left, top-right, bottom-right, bottom-left, the same
						// order Plane uses for its vertices.
						AlphaUV[0] = new Vector2(0, progress);
						AlphaUV[1] = new Vector2(1, progress);
						AlphaUV[2] = new Vector2(1, 0);
						AlphaUV[3] = new Vector2(0, 0);

						Full.gameObject.transform.localScale = new Vector3(1, progress, 1);
						break;
				}

				Full.mesh.uv = AlphaUV;
				// For BOTTOM with half-height h, progress 0.25 gives missing 0.75. The centre
				// moves down 0.75h, which is half of the 1.5h of height that was lost.
				Full.transform.localPosition = InitialPosition + (Pivot * missing);
			}
		}
	}
}
