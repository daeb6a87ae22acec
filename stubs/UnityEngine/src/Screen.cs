// Stands in for the Unity engine: the screen, its size and mode, kept as state with nothing shown.
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, which switches resolution only when the current frame ends, this class changes
	/// the values at once.
	/// </summary>
	public enum ScreenOrientation { LandscapeLeft, LandscapeRight }

	public struct Resolution
	{
		public int width, height;
		public override string ToString() { return width + " x " + height; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool showCursor { get; set; } = true;
		public static bool fullScreen { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
	}
}
