// Stands in for the Unity engine: fonts and 3D text. A text mesh keeps its text and settings; nothing is drawn.
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum TextAlignment { Left, Center }

	public class Font : Object
	{
		Material fontMaterial;

		public Material material { get { return fontMaterial ?? (fontMaterial = new Material(Shader.Find("GUI/Text Shader"))); } }

		/// <summary>The font a new text mesh starts with.</summary>
		internal static readonly Font builtin = new Font { name = "Arial" };
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; }
		public Font font { get; set; } = Font.builtin;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public float characterSize { get; set; } = 1;
		public float lineSpacing { get; set; } = 1;
		public bool richText { get; set; } = true;

		/// <summary>
		/// An estimate of the box the text fills around its anchor: lines of half-square
		/// characters, a tenth of the font size (13 when unset) times characterSize high.
		/// </summary>
		internal Bounds LocalBounds()
		{
			var shown = richText ? Regex.Replace(text ?? "", "<[^>]*>", "") : text ?? "";
			var lines = shown.Split('\n');
			float height = characterSize * (fontSize == 0 ? 13 : fontSize) / 10f;
			var size = new Vector3(lines.Max(l => l.Length) * height / 2, lines.Length * height * lineSpacing, 0);
			int column = (int)anchor % 3, row = (int)anchor / 3;
			return new Bounds(new Vector3(size.x * (1 - column) / 2, size.y * (row - 1) / 2, 0), size);
		}
	}
}
