using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WeltaVan;

/// <summary>
/// A menu over items laid out in a view: each item key names a child of the view. The slider's
/// cursor marks the selection; the pad stick moves it, pointing at an item selects it, and a
/// click or Select runs the item. Cancel, when it has a label, pops the host screen.
/// </summary>
public class EnvelopeMenu : VelrotoObject {

	readonly Action[] Actions;
	readonly GameObject[] Views;
	readonly Envelope.Slider Slider;
	readonly List<ISubscription> Bindings = new List<ISubscription>();
	readonly AxisHandler Vertical;

	public int CurrentSelection {get; private set;}

	public EnvelopeMenu (Transform parentView, Pairs<string, Action> items, Envelope.Slider slider, string cancelLabel, GameScreen host, int selection) {
		Slider = slider;
		Actions = items.Values().ToArray();
		Views = items.Keys().Select(key => parentView.Child(key).gameObject).ToArray();

		foreach (var view in Views.Enumerate()) {
			var index = view.Index;
			var button = new Button(view.Element.Bounds(), () => Run(index), () => SetSelection(index));
			button.Parent(gameObject, false);
			button.gameObject.layer = view.Element.layer;
			// Named after its item, as the entry it covers.
			button.gameObject.name = view.Element.name;
		}
		CurrentSelection = -1;
		SetSelection(selection);

		// Stick up goes to the item above, which has the lower index.
		Vertical = gameObject.AddComponent<AxisHandler>();
		Vertical.GetValue = () => InputMappingsOld.Move().y;
		Vertical.OnRepeatPositive = () => SetSelection(CurrentSelection - 1);
		Vertical.OnRepeatNegative = () => SetSelection(CurrentSelection + 1);
		Vertical.RepeatThreshold = 0.125f;

		Bindings.Add(Controls.Select.Bind("Select", Views.Length > 0 ? () => Run(CurrentSelection) : (Action)null));
		Bindings.Add(Controls.Cancel.Bind(cancelLabel, cancelLabel.IsNullOrEmpty() ? null : (Action)host.PopSafe));
		Bindings.Add(Controls.Other.Bind(string.Empty, null));
	}

	/// <summary>
	/// Past either end the selection stays on the first or last item.
	/// </summary>
	void SetSelection (int index) {
		if (Views.Length == 0) return;
		index = Mathf.Clamp(index, 0, Views.Length - 1);
		if (index == CurrentSelection) return;
		CurrentSelection = index;
		Slider.Cursor.Select(Views[index]);
	}

	void Run (int index) {
		SetSelection(index);
		Actions[index]();
	}

	/// <summary>
	/// Input no longer reaches the menu; the view is left as it is until the menu is destroyed.
	/// </summary>
	public void RemoveControls () {
		foreach (var binding in Bindings) binding.Unsubscribe();
		Bindings.Clear();
		Vertical.enabled = false;
	}
}
