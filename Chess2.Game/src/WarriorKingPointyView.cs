using System;
using UnityEngine;
using WeltaVan;

/// <summary>
/// On-screen buttons for the Two Kings' pass and whirlwind moves, added to the move selection on
/// pointer platforms. A button shows only while its screen is active and the move is offered.
/// </summary>
public sealed class WarriorKingPointyView : CompositionScreen {

	/// <summary>
	/// One pair of buttons in the scene serves every move selection; a click runs the action of
	/// the view that was active when it was shown.
	/// </summary>
	static GameObject PassButton, WhirlwindButton;
	static Action OnPass = () => {}, OnWhirlwind = () => {};

	Action Pass, Whirlwind;
	bool IsShown;

	public WarriorKingPointyView () {
		// A destroyed scene object compares equal to null, so a reloaded scene is looked up again.
		if (PassButton == null) {
			PassButton = AddButton("PassButton", () => OnPass());
			WhirlwindButton = AddButton("WhirlwindButton", () => OnWhirlwind());
		}
	}

	static GameObject AddButton (string name, Action clicked) {
		var view = GameObject.Find(name);
		// The button is sized from the art, so it is made while the art is still active.
		new Button(new VelrotoWrapper(view), clicked);
		view.SetActive(false);
		return view;
	}

	public void SetPass (Action pass) {Pass = pass; Show();}

	/// <summary>
	/// Null hides the whirlwind button, as when the cursor leaves the piece.
	/// </summary>
	public void SetWhirlwind (Action whirlwind) {Whirlwind = whirlwind; Show();}

	void Show () {
		if (!IsShown) return;
		OnPass = Pass;
		OnWhirlwind = Whirlwind;
		PassButton.SetActive(Pass != null);
		WhirlwindButton.SetActive(Whirlwind != null);
	}

	protected override void OnActive () {base.OnActive(); IsShown = true; Show();}

	protected override void OnInactive () {
		base.OnInactive();
		IsShown = false;
		PassButton.SetActive(false);
		WhirlwindButton.SetActive(false);
	}
}
