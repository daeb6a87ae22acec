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
		// The clickable area is the art itself, so it moves with it; screens that share the art
		// share it, and only the active one of them goes back.
		var receiver = buttonSource.GetComponent<GUIReceiver>() ?? WeltaVan.Button.AddReceiver(buttonSource.gameObject);
		receiver.Cursor.OnClicked += Back;
	}

	/// <summary>
	/// Only the active screen goes back; the button of a covered screen, or of one not on the
	/// stack, does nothing.
	/// </summary>
	void Back () {
		if (Parent().Back != null && Parent().IsActive()) Controls.Cancel.Trigger.Notify();
	}
}
