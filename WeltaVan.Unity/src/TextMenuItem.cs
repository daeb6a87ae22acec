/*
 * Menu entry drawn as ShadowText in a font that is loaded once and shared by all entries. Gaining
 * focus switches to the large size and losing it restores the small one. Entries are always
 * enabled unless a subclass overrides IsEnabled.
 */
using UnityEngine;

namespace WeltaVan{
	public class TextMenuItem : VelrotoObject, IMenuItem{
		private static Font font = Loader.Load<Font>("Fonts/nostalgi");
		protected ShadowText Text;
		private int FontSizeSmall;
		private int FontSizeLarge;
		public TextMenuItem(
				string text,
				int fontSizeSmall = 200,
				int fontSizeLarge = 250
			){
			this.FontSizeSmall = fontSizeSmall;
			this.FontSizeLarge = fontSizeLarge;
			this.Text = new ShadowText(){
				ShadowOffset = 1.5f,
				FontSize = this.FontSizeSmall,
				Text = text,
				Font = font
			};
			this.Text.gameObject.GetComponent<MeshRenderer>().sharedMaterials[0].color = new Color(1.0f, 1.0f, 1.0f);
		}
		public virtual bool IsEnabled(){
			return true;
		}
		public virtual void GainFocus(){
			this.Text.FontSize = this.FontSizeLarge;
		}
		public virtual void LoseFocus(){
			this.Text.FontSize = this.FontSizeSmall;
		}
		public GameObject View(){
			return this.Text.gameObject;
		}
	}
}
