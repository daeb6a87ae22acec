using UnityEngine;
using WeltaVan;

/// <summary>
/// The background music, on the scene's "Music" object: plays that object's clip and keeps it at
/// volume, from 0 (silent) to 100 (full).
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Jukebox : VelrotoBehavior
{
	public float volume = 100;

	AudioSource Source;

	void Start()
	{
		Source = gameObject.Component<AudioSource>();
		Source.PlayScheduled(AudioSettings.dspTime);
	}

	void Update()
	{
		Source.volume = volume / 100;
	}
}
