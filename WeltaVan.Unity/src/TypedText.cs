/*
 * A text field that reads typed keys from Input.inputString. The Text setter keeps the TextMeshX
 * display up to date: empty text shows InactiveString in InactiveColor, anything else shows in
 * ActiveColor. Each change raises TextChanged.
 */
using WeltaVan;
using UnityEngine;

namespace WeltaVan {
	public class TypedText : VelrotoBehavior
	{
		static readonly char Backspace = "\b"[0];
		static readonly char Newline = "\n"[0];
		static readonly char Return = "\r"[0];

		public readonly UpdateEvent<string> Selected = new UpdateEvent<string>();
		public readonly Event<string> TextChanged = new Event<string>();  

		private string _Text;

		public string InactiveString;
		public Color InactiveColor;
		
		public Color ActiveColor;

		TextMeshX Display;

		public string Text {
			get {
				return _Text;
			}
			set {
				// Assigning the same value does nothing, so no notification fires.
				if (_Text == value) {		
					return;
				}

				this._Text = value;

				if (Display == null) {
					Display = gameObject.RequiredComponent<TextMeshX>();
				}

				if (this._Text.IsNullOrEmpty()) {
					Display.Text = InactiveString;
					Display.Color = InactiveColor;
				} else {
					Display.Text = this._Text;
					Display.Color = ActiveColor;
				}

				TextChanged.Notify(this._Text);
			}
		}

		public void Update()
		{
			if (Text == null) {
				// The first Update turns null into empty text, which also shows the inactive
				// placeholder and raises TextChanged.
				Text = "";
			}

			string str = Input.inputString;
			for (int i = 0; i < str.Length; ++i)
			{
				char c = str[i];
				if (c == Backspace) {
					if (Text.Length != 0)
					{
						// Each key goes through the setter, so TextChanged fires once per typed or
						// deleted character.
						Text = Text.Substring(0, Text.Length - 1);
					}
				} else if (c == Newline || c == Return) {
					// Enter sends the current text and leaves it in place.
					Selected.Notify(Text);
				} else {
					Text += c;
				}
			}
		}
	}
}
