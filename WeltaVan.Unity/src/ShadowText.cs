/*
 * Text with a black drop shadow. The foreground TextMesh lives on this object and a second
 * TextMesh lives on a child named "Shadow". The text, size, font and anchor setters write both
 * meshes. The Font setter gives the foreground the font's material and gives the shadow a black
 * copy of it. ShadowOffset moves the shadow right and down by the same amount.
 */
using UnityEngine;

namespace WeltaVan{
	public class ShadowText : VelrotoObject{
		private TextMesh Foreground;
		private TextMesh Shadow;
		private MeshRenderer ForegroundRenderer;
		private MeshRenderer ShadowRenderer;
		public ShadowText() : base(){
			this.Foreground = this.gameObject.AddComponent<TextMesh>();
			this.ForegroundRenderer = this.gameObject.GetComponent<MeshRenderer>();

			VelrotoObject shadowObject = new VelrotoObject();
			shadowObject.gameObject.name = "Shadow";
			this.Shadow = shadowObject.gameObject.AddComponent<TextMesh>();
			this.ShadowRenderer = shadowObject.gameObject.GetComponent<MeshRenderer>();
			shadowObject.Parent(this, false);

			// Both meshes get the same character size, so the shadow lines up with the foreground.
			this.Foreground.characterSize = this.Shadow.characterSize = 10f; // make thing resolution indep
			this.Font = this.Font; // set required material colors
		}
		public string Text{
			get{
				return this.Foreground.text;
			} set{
				this.Shadow.text = this.Foreground.text = value;
			}
		}

		public int FontSize{
			get{
				return this.Foreground.fontSize;
			} set{
				this.Foreground.fontSize = this.Shadow.fontSize = value;
			}
		}

		public Font Font{
			get{
				return this.Foreground.font;
			} set{
				this.Foreground.font = this.Shadow.font = value;
				this.ForegroundRenderer.material = value.material;
				// The shadow uses a copy so that tinting it black leaves the foreground material
				// alone.
				this.ShadowRenderer.material = new Material(this.ForegroundRenderer.material);
				this.ShadowRenderer.material.color = new Color(0f ,0f ,0f);
			}
		}


		public TextAnchor Anchor{
			get{
				return this.Foreground.anchor;
			} set{
				this.Foreground.anchor = this.Shadow.anchor = value;
			}
		}

		public float ShadowOffset{
			get{
				// The setter stores the value as x and its negative as y, so x alone recovers the
				// value.
				return this.Shadow.gameObject.transform.localPosition.x;
			} set{
				// Example: 1.5 gives (1.5, -1.5, 0.1), which puts the shadow below and to the
				// right of the text, slightly offset in depth.
				this.Shadow.gameObject.transform.localPosition = new Vector3(value, -1 * value, 0.1f);
			}
		}
	}
}
