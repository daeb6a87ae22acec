/*
 * Shows a list of labelled actions while its screen is active. On activation it builds an
 * EnvelopeMenu under ParentView with the shared Slider, and on deactivation it destroys that menu,
 * keeping the highlighted index. The kept index is reused on the next build. ParentView and Slider
 * must be assigned before activation.
 */
using System;
using System.Linq;
using UnityEngine;
using WeltaVan;

public sealed class MenuScreen : CompositionScreen {

	public Transform ParentView;
	public Envelope.Slider Slider;
	private Pairs<string, Action> Items;
	/// <summary>
	/// True between OnActive and OnInactive. It decides whether UpdateItems rebuilds the menu now
	/// or leaves the new items for the next activation.
	/// </summary>
	private bool WasActive;
	string CancelLabel = "Back";
	public MenuScreen (string cancelLabel="Back") {CancelLabel = cancelLabel;}

	private int Selection;

	public EnvelopeMenu Menu {get; private set;}

	void SetCursor (bool visible) {
		foreach(var t in Slider.Cursor.Parent.transform.Hierarchy())
			if (t.renderer != null)
				t.renderer.enabled = visible;
	}

	void RemoveMenu () {
		if (Menu != null) {
			// Saves the highlighted index before the menu is destroyed.
			Selection = Menu.CurrentSelection;
			Menu.RemoveControls();
			Menu.Destroy(false);
			Menu = null;
		}
		SetCursor(false);
	}

	void AddMenu (Nullable<int> selection) {
		this.Items = this.Items != null ? this.Items : new Pairs<string, Action>();
		// A null selection means the index saved by the last RemoveMenu is restored.
		if (!selection.HasValue) selection = Selection;
		var mustShow = this.Items != null && this.Items.Count > 0;
		// With no items the slider cursor is hidden.
		SetCursor(mustShow);
		// Keeps the index inside the list. For example, with 3 items a saved 5 becomes 2, and with
		// no items it becomes 0.
		selection = Util.Clamp(0, Mathf.Max(0, this.Items.Count - 1), selection.Value);
		Menu = new EnvelopeMenu(ParentView, this.Items, Slider, CancelLabel, Parent(), selection.Value);
	}

	public void UpdateItems (Pairs<string, Action> items, Nullable<int> selection = null) {
		this.Items = items;
		if (WasActive) {
			RemoveMenu();
			AddMenu(selection);
		}
	}

	protected override void OnActive () {
		WasActive = true;
		base.OnActive();
		AddMenu(null);
	}

	protected override void OnInactive () {
		WasActive = false;
		base.OnInactive();
		RemoveMenu();
	}
}
