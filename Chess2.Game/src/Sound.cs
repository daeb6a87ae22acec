using UnityEngine;

namespace WeltaVan
{
	/// <summary>
	/// Plays sound effects. Each sound gets its own AudioSource on the object it comes from, or on a
	/// "Sound" object kept across levels when there is none, and the source is removed once the clip
	/// has played. Volume applies to every sound started after it is set.
	/// </summary>
	public static class Sound
	{
		public static float Volume = 1f;

		static GameObject Everywhere;

		/// <summary>
		/// Plays one clip of the bank, picked by the bank.
		/// </summary>
		public static void Play(SoundBank bank, GameObject on = null, float delay = 0)
		{
			Play(bank.Select(), on, delay);
		}

		/// <summary>
		/// The clip starts after delay seconds.
		/// </summary>
		public static void Play(AudioClip clip, GameObject on = null, float delay = 0)
		{
			if (on == null)
			{
				if (Everywhere == null)
				{
					Everywhere = new GameObject("Sound");
					VelrotoObject.DontDestroyOnLoad(Everywhere);
				}
				on = Everywhere;
			}

			var source = on.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = Volume;
			source.PlayScheduled(AudioSettings.dspTime + delay);
			on.Delayed(() => source.Destroy(), delay + clip.length);
		}
	}
}
