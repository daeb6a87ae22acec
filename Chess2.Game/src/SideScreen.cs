/*
 * Opens the envelope's side panel when added, closes it when removed, and puts View on the slider.
 * The constructor adds a BackButton. The first instance also makes a static GUIReceiver on
 * MagestiesCourtBG that every later instance reuses. While active, entering that backdrop or
 * leaving the main-menu background sets up a pop of this screen on re-entering the main
 * background. Deactivation resets these handlers to empty actions.
 */
using System;
using UnityEngine;
using WeltaVan;

public sealed class SideScreen : CompositionScreen {

	public GameObject View;
	public Envelope.Slider Slider;
	/// <summary>
	/// Static and built once, so every SideScreen shares the same backdrop receiver and handler
	/// slots.
	/// </summary>
	static GUIReceiver Background;

	public SideScreen (Envelope.Slider slider=null) {
		Slider = slider != null ? slider : MenuSceneScript.Envelope.Side;
		var backButton = Slider.Parent.Child("MagestiesCourtBG");
		var back = new BackButton(Slider.Parent, backButton);
		AddComposition(back);
		if (Background == null) {
			var wrapper = new VelrotoWrapper(backButton.gameObject);
			var backReceiver = new Button(wrapper, () => {});
			Background = backReceiver.gameObject.RequiredComponent<GUIReceiver>();
			backReceiver.gameObject.RequiredComponent<VelrotoObjectUpdater>().Destroy();
		}
	}

	protected override void OnAdded () {
		base.OnAdded();
		MenuSceneScript.Envelope.OpenSide(true);
		Slider.SetView(View);
	}

	protected override void OnActive () {
		base.OnActive();
		// Both events share one handler that only sets up the pop. The screen is popped only when
		// the main background is entered afterwards.
		GameScreens.MainMenu.Background.Cursor.OnExit = Background.Cursor.OnEnter = new Action(PopOnBackgroundEnter);
	}

	protected override void OnRemoved () {
		base.OnRemoved();
		MenuSceneScript.Envelope.OpenSide(false);
	}

	protected override void OnInactive () {
		base.OnInactive();
		// Replaces the handlers with empty actions so an inactive side screen can no longer pop
		// anything.
		Background.Cursor.OnEnter = () => {};
		GameScreens.MainMenu.Background.Cursor.OnExit = () => {};
		GameScreens.MainMenu.Background.Cursor.OnEnter = () => {};
	}

	void PopOnBackgroundEnter () {
		GameScreens.MainMenu.Background.Cursor.OnEnter = Parent().PopSafe;
	}
}
