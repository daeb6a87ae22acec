using System;
using System.Collections.Generic;
using UnityEngine;
using WeltaVan;

/// <summary>
/// One step of a DisplayScheduler. Play runs when the step's turn comes: it starts the step's sounds
/// and animations, through the methods below, and returns the seconds the scheduler waits before
/// the next step. The sounds and animations play on while the following steps run.
/// </summary>
public class ScheduledItem
{
	public Func<float> Play;

	public void Sound(AudioClip clip, GameObject on)
	{
		WeltaVan.Sound.Play(clip, on);
	}

	/// <summary>
	/// The sound starts delay seconds after the call.
	/// </summary>
	public void Sound(SoundBank bank, GameObject on, float delay)
	{
		WeltaVan.Sound.Play(bank, on, delay);
	}

	public void Animation(Transform what, Pairs<string, IEnumerable<AnimationCurve>> curves)
	{
		what.Animate(curves);
	}

	/// <summary>
	/// Moves the parameter from its present value to end in time seconds; linear gives a
	/// straight line instead of easing in and out.
	/// </summary>
	public void Animation(Transform what, string parameter, Vector3 end, float time, bool linear)
	{
		what.Animate(parameter, end, time, linear);
	}
}
