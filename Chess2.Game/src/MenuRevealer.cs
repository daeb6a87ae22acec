/*
 * Moves a menu transform sideways between three slots measured from the local position it had when
 * the revealer was built: left at x-2000, centre at the original spot, and right at x+2000.
 * Animated moves play a reveal sound, and the sound plays at most once per frame no matter how
 * many revealers move at once. Instant moves snap the transform into place without any sound.
 */
using UnityEngine;
using WeltaVan;

public class MenuRevealer {
	public const float AnimTime = 0.7f;
	private const int amountLeft = -2000;
	private const int amountRight = 2000;

	/// <summary>
	/// NONE is the value Position has before the constructor's first move.
	/// </summary>
	enum Positions {NONE, RIGHT, LEFT, CENTER}

	Transform Parent;
	/// <summary>
	/// Original is captured once, so every offset is relative to the starting spot. For example, an
	/// original x of 100 gives a left target of -1900.
	/// </summary>
	Vector3 Original;
	Positions Position;

	public MenuRevealer (Transform parent) {
		Parent = parent;
		Original = Parent.localPosition;
		// A new revealer starts off-screen on the right.
		Right(true);
	}

	/// <summary>
	/// The last-played frame is static and shared by every revealer, so several menus sliding in
	/// the same frame play the reveal sound only once.
	/// </summary>
	static int LastSoundUpdate = -1;
	static void PlaySound () {
		var updateFrame = Time.frameCount;
		if (updateFrame == LastSoundUpdate) return;
		LastSoundUpdate = updateFrame;
		SoundBanks.MenuReveal.Play(null);
	}

	void Animate (Vector3 offset, bool instant, Positions position) {
		// A repeated request for the slot it already occupies is ignored unless it is instant. An
		// instant request always re-applies the position.
		if (Position == position && !instant) return;
		Position = position;
		var target = Original + offset;
		if (instant)
			Parent.localPosition = target;
		else {
			Parent.Animate("localPosition", target, AnimTime, false);
			PlaySound();
		}
	}

	/// <summary>
	/// Snaps off-screen first so that the following animated Center always slides in from that
	/// side, even if the menu was already centred.
	/// </summary>
	public void CenterFromRight () {Right(true); Center();}
	public void CenterFromLeft () {Left(true); Center();}
	public void Center (bool instant = false) {Animate(Vector3.zero, instant, Positions.CENTER);}
	public void Left (bool instant = false) {Animate(new Vector3(amountLeft, 0, 0), instant, Positions.LEFT);}
	public void Right (bool instant = false) {Animate(new Vector3(amountRight, 0, 0), instant, Positions.RIGHT);}
}
