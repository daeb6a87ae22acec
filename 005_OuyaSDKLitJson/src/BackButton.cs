using UnityEngine;
using WeltaVan;

/// <summary>
/// The "back" art of a screen's view made clickable. A click is the Cancel control, so it runs
/// the cancel of the context the screen is in (close the menu, leave the page, give up the army
/// choice) and does nothing where the screen offers none.
/// </summary>
public sealed class BackButton : CompositionScreen {

	/// <summary>
	/// The art; screens move it into place and hide it when there is no way back.
	/// </summary>
	public readonly Transform Button;

	public BackButton (Transform parent, Transform buttonSource) {
		Button = buttonSource;
		// The clickable area is made inside the art, so it moves with it.
		new WeltaVan.Button(new VelrotoWrapper(buttonSource.gameObject), Back);
	}

	/// <summary>
	/// Only the active screen goes back; the button of a covered screen does nothing.
	/// </summary>
	void Back () {
		if (Parent().IsActive()) Controls.Cancel.Trigger.Notify();
	}
}
