// Stands in for the Unity engine: colours as 0..1 floats and as bytes.
namespace UnityEngine
{
	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }

		/// <summary>Equal when the channels differ by no more than float noise.</summary>
		public static bool operator ==(Color x, Color y)
		{
			float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
			return dr * dr + dg * dg + db * db + da * da < 1e-10f;
		}
		public static bool operator !=(Color x, Color y) { return !(x == y); }

		/// <summary>Each channel clamped to 0..1 and scaled to the nearest byte.</summary>
		public static implicit operator Color32(Color c)
		{
			System.Func<float, byte> to = v => (byte)System.Math.Round(Mathf.Clamp01(v) * 255);
			return new Color32(to(c.r), to(c.g), to(c.b), to(c.a));
		}
	}

	public struct Color32
	{
		public byte r, g, b, a;

		internal Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}
}
