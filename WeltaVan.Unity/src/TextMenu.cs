/*
 * Vertical menu built from label and value pairs. Init asks make for one item per pair, stacks the
 * items yOffset apart, and covers each with a Button. A click on the button calls Click, and
 * cursor entry selects its index. Options holds the items in creation order, and CurrentSelection
 * indexes into it. Highlighting moves with LoseFocus and GainFocus. Click posts an analytic and
 * ignores disabled items. The first click on an enabled item destroys the menu and passes that
 * item's value to OnReady.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WeltaVan;

namespace WeltaVan{

	public class TextMenu<T> : VelrotoObject{
		System.Action<T> OnReady;
		public int CurrentSelection{ get; private set; }
		private void Init(
			Pairs<string, T> options,
			System.Action<T> onReady,
			System.Func<Pair<string, T>, IMenuItem> make,
			float yOffset,
			int selection
		){
			this.OnReady = onReady;
			float yCurrent = 0f;
			// Each tuple carries the pair as Element and its position as Index; the index is what
			// cursor entry later selects.
			foreach(var tuple in options.Enumerate<Pair<string, T>>()){
				// create a new option
				IMenuItem option = make(tuple.Element);

				// shift it down
				Transform view = option.View().gameObject.transform;
				// The first item stays where make placed it, and each later one is yOffset lower;
				// with 25 the offsets are 0, -25, -50.
				view.localPosition = new Vector3(view.localPosition.x, view.localPosition.y + yCurrent, view.localPosition.z);

				// get the options bounds
				Bounds bounds = option.View().gameObject.Bounds();

				// create a reciver object to handle being clicked
				Func<T, IMenuItem, Action> clickWithThisInstance = ((t, i) => () => Click(t, i));
				Func<int, Action> selectWithThisIndex = ((i) => () => SetSelection(i));
				Button button = new Button(
					bounds,
					clickWithThisInstance(tuple.Element.Value, option),
					selectWithThisIndex(tuple.Index),
					fixSpace:false
				);
				button.Parent(this.gameObject, false);
				// Named after the item it covers.
				button.gameObject.name = option.View().name;

				// shift down for the next option
				yCurrent -= yOffset;

				// mark it for later lookup
				this.Options.Add(new Pair<IMenuItem, T>(option, tuple.Element.Value));
			}
			// Starting at -1 keeps SetSelection from returning early when selection is 0, and it
			// leaves nothing to unfocus.
			this.CurrentSelection = -1; // we need noone to be highlighted at first
			this.SetSelection(selection);
		}

		private List<Pair<IMenuItem, T>> Options = new List<Pair<IMenuItem, T>>();

		public TextMenu(
			GameObject parent,
			Pairs<string, T> options,
			Action<T> onReady,
			Func<Pair<string, T>, IMenuItem> make,
			int selection = 0
		) : base(parent, true){
			// Here the items are not spaced, so each keeps the position make gave it; afterwards
			// the parent's whole hierarchy moves to the GUI layer.
			Init(options, onReady, make, 0f, selection);
			parent.SetLayer("GUI");
		}

		public TextMenu(
			Pairs<string, T> options,
			Action<T> onReady,
			Func<Pair<string, T>, IMenuItem> make = null,
			string layer = "GUI",
			float yOffset = 25f
		){
			if(make == null){
				make = (key) => {
					// Default items use font size 200, growing to 250 while focused.
					return new TextMenuItem(key.Key, 200, 250);
				};
			}
			Init(options, onReady, make, yOffset, 0);
			this.gameObject.SetLayer(layer);
		}

		public void MoveSelectUp(){
			MoveSelect(-1);
		}

		public void MoveSelectDown(){
			MoveSelect(1);
		}

		private void MoveSelect(int direction){
			// Clamping stops movement at the ends; for example, moving up from 0 stays at 0, so
			// nothing changes.
			int newSelection = Mathf.Clamp(CurrentSelection + direction, 0, Options.Count - 1);
			SetSelection(newSelection);
		}

		/// highlights the given index, removing the highlight from the previous value
		public void SetSelection(int index){
			// Reselecting the current index does nothing, so GainFocus is not repeated.
			if(index == CurrentSelection){
				return;
			}

			// remove last highlight
			if(CurrentSelection >= 0  && Options.Count != 0){
				Options[CurrentSelection].Key.LoseFocus();
			}

			CurrentSelection = index;

			// add a new highlight
			if(CurrentSelection >= 0 && Options.Count != 0){
				Options[CurrentSelection].Key.GainFocus();
			}
		}

		/// selects the currently highlighted item
		public void SelectCurrent(){
			// Relies on CurrentSelection pointing at an item whenever the list is not empty.
			if(Options.Count > 0){
				this.Click(Options[CurrentSelection].Value, Options[CurrentSelection].Key);
			}
		}

		bool Selected = false;
		protected void Click(T selection, IMenuItem item){
			string itemName = item.View().name;
			// The listed item names are all reported under one shared label, and other names are
			// reported as they are.
			switch(itemName){
				case "Classic":
				case "TwoKings":
				case "Reaper":
				case "Animals":
				case "Empowered":
				case "Nemesis":
					itemName = "[Redacted] Army";
					break;
			}
			Analytic analytic = new Analytic("menuItemSelected");
			analytic.Add("enabled", item.IsEnabled());
			analytic.Add("name", itemName);
			analytic.Post();

			// A disabled item still posts its analytic but does nothing more.
			if(!item.IsEnabled()){
				return;
			}
			// The flag makes OnReady fire at most once, even if more clicks arrive; the menu is
			// destroyed before the callback runs.
			if(!Selected){
				Selected = true;
				this.Destroy(false);
				OnReady(selection);
			}
		}
	}
}
