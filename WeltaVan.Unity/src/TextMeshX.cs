/*
 * Wraps a TextMesh to add optional colour, fake small caps and a maximum width, all through
 * rich-text tags. Each property setter stores a serialized field and calls RefreshIfUpdated. That
 * method compares the fields with the Cache snapshot of the last render and rebuilds the text only
 * when something changed. Awake runs this check once, so the mesh matches the serialized values
 * when the object loads.
 */
using UnityEngine;
using WeltaVan;
using System.Text;

namespace WeltaVan
{
	[RequireComponent(typeof(TextMesh))]
	public class TextMeshX : VelrotoBehavior
	{
		const float PixelPerfect = 10;

		TextMesh Child;

		Cache LastRefresh;

		[SerializeField] string _Text; // Should redundant with Child.

		[SerializeField] bool _hasColor;
		[SerializeField] Color _Color;
		[SerializeField] bool _SmallCaps;
		[SerializeField] float? _MaxWidth;

		void Awake()
		{
			RefreshIfUpdated();
		}

		void Init()
		{
			if (Child == null) {
				Child = gameObject.GetComponent<TextMesh>();
				// If no text was serialized, the TextMesh's own text is adopted.
				if (_Text == null) { // Fresh text mesh
					_Text = Child.text;
				}
				Child.characterSize = PixelPerfect;
				// Rich text must be on, or the colour and size tags would show as literal text.
				Child.richText = true;
			}
		}

		bool IsBig(char c) {
			return c.IsUpper() || !c.IsLetter();
		}

		public void Refresh() {
			if (LastRefresh == null) {
				LastRefresh = new Cache();
			}
			LastRefresh.Color = _Color;
			LastRefresh.hasColor = _hasColor;
			LastRefresh.SmallCaps = _SmallCaps;
			LastRefresh.Text = _Text;
			LastRefresh.MaxWidth = _MaxWidth;

			Init();

			var text = _Text;
			StringBuilder texter = _SmallCaps || _hasColor ? new StringBuilder() : null;
			if (_hasColor) {
				texter.Append("<color={0}>".FormatX(_Color.Hex()));
			}
			if (_SmallCaps) {
				bool lastCharBig = true;

				// Integer arithmetic: a font size of 40 gives 30.
				var small = Child.fontSize * 3 / 4;
				var tag = "";
				foreach (var c in text) {
					// A size tag opens only when the run changes between big and small.
					// lastCharBig starts true, so leading capitals get no tag. With font size 40,
					// "Hello" becomes "H<size=30>ELLO</size>".
					if (IsBig(c) != lastCharBig) {
						var fontSize = Child.fontSize;
						if (!IsBig(c)) {
							fontSize = small;
						}
						texter.Append(tag);
						texter.Append("<size={0}>".FormatX(fontSize));
						tag = "</size>";
					}
					texter.Append(c.ToUpper());

					lastCharBig = IsBig(c);
				}
				texter.Append(tag);
			} else {
				if (texter != null) {
					texter.Append(text);
				}
			}
			if (_hasColor) {
				texter.Append("</color>");
			}

			if (texter != null) {
				text = texter.ToString();
			}

			Child.text = text;

			if (!MaxWidth.HasValue) {
				Child.characterSize = PixelPerfect;
			} else {
				// The rendered width comes from the characterSize of the last refresh. The size is
				// scaled by MaxWidth divided by that width, but never below 10. At size 10, a
				// width of 50 with MaxWidth 100 gives 20; a width of 200 gives 5, which is raised
				// to 10.
				var width = renderer.bounds.size.x;
				var size = Child.characterSize * (MaxWidth.Value / width);
				size = Mathf.Max(PixelPerfect, size);

				Child.characterSize = size;
			}
		}

		void RefreshIfUpdated() {
			if (LastRefresh == null) {
				// The first call only creates the cache, so it always falls through to Refresh.
				LastRefresh = new Cache();
			} else if (LastRefresh.Color == _Color && LastRefresh.hasColor == _hasColor && LastRefresh.SmallCaps == _SmallCaps && LastRefresh.Text == _Text && LastRefresh.MaxWidth == _MaxWidth) {
				return;
			}
			Refresh();
		}

		public Color? Color {
			get {
				if (!_hasColor) {
					return null;
				}
				return _Color;
			}
			set {
				// Setting null only clears the flag. The old colour stays stored but is not used.
				_hasColor = value.HasValue;
				if (_hasColor) {
					_Color = value.Value;
				}
				RefreshIfUpdated();
			}
		}

		public string Text {
			get {
				return _Text;
			}
			set {
				_Text = value;
				RefreshIfUpdated();
			}
		}

		public bool SmallCaps {
			get {
				return _SmallCaps;
			}
			set {
				_SmallCaps = value;
				RefreshIfUpdated();
			}
		}

		public float? MaxWidth {
			get {
				return _MaxWidth;
			}
			set {
				_MaxWidth = value;
				RefreshIfUpdated();
			}
		}

		/// <summary>
		/// A snapshot of the fields used in the last Refresh, so RefreshIfUpdated can skip renders
		/// that would change nothing.
		/// </summary>
		class Cache {
			public string Text;
			public bool hasColor;
			public Color Color;
			public bool SmallCaps;
			public float? MaxWidth;
		} 
	}
}
