// Stands in for the Unity engine: audio. Sources keep their clip and schedule; nothing is heard.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public sealed class AudioSource : Behaviour
	{
		/// <summary>The audio time the clip is to start at, or null when stopped.</summary>
		internal double? scheduled;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public void PlayScheduled(double time) { scheduled = time; }
		public void Stop() { scheduled = null; }
	}

	public sealed class AudioListener : Behaviour { }

	public static class AudioSettings
	{
		/// <summary>The audio clock follows game time.</summary>
		public static double dspTime { get { return Time.time; } }
	}
}
