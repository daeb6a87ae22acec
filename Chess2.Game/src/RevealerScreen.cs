/*
 * Ties a MenuRevealer to a screen's lifecycle. Adding slides the menu in from the right, hiding
 * moves it left, showing recentres it, and removing slides it right.
 */
using UnityEngine;
using WeltaVan;

public sealed class RevealerScreen : CompositionScreen {

	public MenuRevealer Revealer {get; private set;}

	bool Hidden = false;
	public RevealerScreen (Transform parent) {
		Revealer = new MenuRevealer(parent);
	}

	protected override void OnHidden () {base.OnHidden(); Revealer.Left(); Hidden = true;}
	protected override void OnShown () {base.OnShown(); Revealer.Center(); Hidden = false;}
	protected override void OnAdded () {base.OnAdded(); Hidden = false; Revealer.CenterFromRight();}
	protected override void OnRemoved () {
		base.OnRemoved();
		// A menu already parked on the left stays there instead of sweeping across to the right.
		if (!Hidden) Revealer.Right();
	}
}
