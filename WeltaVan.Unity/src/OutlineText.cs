/*
 * Text drawn with eight offset copies around it to form an outline. The constructor puts the
 * foreground TextMesh on this object and places eight TextMesh children under an "Outline" holder
 * offset in depth. Text, size, font and anchor setters go to all nine meshes through ApplyT, and
 * colours go through the renderers. The Font setter rebuilds the materials: the foreground gets a
 * copy of the font material, and the outlines get a copy of that copy. The constructor calls the
 * Font setter for this reason.
 */
using UnityEngine;
using System;
using WeltaVan;

namespace WeltaVan{
	public class OutlineText : VelrotoObject{
		TextMesh Foreground;
		MeshRenderer ForegroundRenderer;
		const int NumOutlines = 8;
		/// <summary>
		/// Fixed slot order used by OutlineWidth: slots 0 to 3 sit on the axes and slots 4 to 7 on
		/// the diagonals.
		/// </summary>
		TextMesh[] Outlines = new TextMesh[NumOutlines];
		MeshRenderer[] OutlineRenderers = new MeshRenderer[NumOutlines];

		public OutlineText() : base(){
			Foreground = this.gameObject.AddComponent<TextMesh>();
			ForegroundRenderer = this.gameObject.GetComponent<MeshRenderer>();

			VelrotoObject holder = new VelrotoObject();
			holder.gameObject.name = "Outline";
			holder.Parent(this, false);
			// Shifts the whole outline group along local z, so the copies sit at a different depth
			// from the foreground.
			holder.gameObject.transform.Translate(new Vector3(0.0f, 0.0f, 0.2f));

			foreach(int outlineI in Sequences.Count(NumOutlines)){
				VelrotoObject thisOne = new VelrotoObject();
				thisOne.gameObject.name = "Outline {0}".FormatX(outlineI);
				this.Outlines[outlineI] = thisOne.gameObject.AddComponent<TextMesh>();
				this.OutlineRenderers[outlineI] = thisOne.gameObject.GetComponent<MeshRenderer>();
				thisOne.Parent(holder, false);
			}
			
			// re-setting the font will set up the foreground and outline materials
			this.Font = this.Font;
		}

		#region convenience
		public void ApplyR(Action<MeshRenderer> what){
			foreach(MeshRenderer renderer in this.OutlineRenderers){
				what(renderer);
			}
		}

		/// <summary>
		/// Covers the eight outlines and then the foreground; ApplyR, by contrast, touches only the
		/// outline renderers.
		/// </summary>
		public void ApplyT(Action<TextMesh> what){
			foreach(TextMesh outline in this.Outlines){
				what(outline);
			}
			what(this.Foreground);
		}
		#endregion

		#region props
		public string Text{
			get{
				return this.Foreground.text;
			} set{
				this.ApplyT((t) => t.text = value);
			}
		}

		public int FontSize{
			get{
				return this.Foreground.fontSize;
			} set{
				this.ApplyT((t) => t.fontSize = value);
			}
		}

		public Color ForegroundColor{
			get{
				return this.ForegroundRenderer.material.color;
			} set{
				this.ForegroundRenderer.material.color = value;
			}
		}

		public Color OutlineColor{
			get{
				// Reads only the first outline; the setter gives all eight the same colour.
				return this.OutlineRenderers[0].material.color;
			} set{
				this.ApplyR((r) => r.material.color = value);
			}
		}

		public Font Font{
			get{
				return Foreground.font;
			} set{
				ApplyT((t) => t.font = value);
				// Copies the font's material so the colour change stays off the font's own
				// material. ForegroundColor is read from the previous material, so the colour
				// survives a font change.
				Material textMaterial = new Material(value.material);
				textMaterial.color = ForegroundColor;
				this.ForegroundRenderer.material = textMaterial;

				// OutlineColor is read before the outline renderers are reassigned, so the outline
				// colour also carries over.
				Material outlineMaterial = new Material(textMaterial);
				outlineMaterial.color = OutlineColor;
				this.ApplyR((r) => r.material = outlineMaterial);
			}
		}


		public TextAnchor Anchor{
			get{
				return this.Foreground.anchor;
			} set{
				this.ApplyT((t) => t.anchor = value);
			}
		}

		public float OutlineWidth{
			get{
				// Recovers the width from slot 0, whose offset is (0, width, 0).
				return this.Outlines[0].gameObject.transform.localPosition.y;
			} set{
				// Example: width 2 puts copies at (0,2), (0,-2), (2,0), (-2,0) and the four
				// diagonals (±2,±2), which rings the text evenly.
				this.Outlines[0].gameObject.transform.localPosition = new Vector3(0.0f, value, 0.0f);
				this.Outlines[1].gameObject.transform.localPosition = new Vector3(0.0f, -value, 0.0f);
				this.Outlines[2].gameObject.transform.localPosition = new Vector3(value, 0.0f, 0.0f);
				this.Outlines[3].gameObject.transform.localPosition = new Vector3(-value, 0.0f, 0.0f);

				this.Outlines[4].gameObject.transform.localPosition = new Vector3(-value,value, 0.0f);
				this.Outlines[5].gameObject.transform.localPosition = new Vector3(value,-value, 0.0f);
				this.Outlines[6].gameObject.transform.localPosition = new Vector3(value,value, 0.0f);
				this.Outlines[7].gameObject.transform.localPosition = new Vector3(-value,-value, 0.0f);
			}
		}
		#endregion
	}
}
