// Stands in for the Unity engine: frame time, moved on by the host's frames.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		/// <summary>When above zero, every frame lasts exactly 1/captureFramerate seconds.</summary>
		public static int captureFramerate { get; set; }

		internal static void Advance(float seconds)
		{
			deltaTime = seconds;
			time += seconds;
			frameCount++;
		}
	}
}
