using UnityEngine;
using WeltaVan;

/// <summary>
/// The menu card of the Menus scene and its side flap, which slides out beside the card while a
/// side screen (play, study, store, credits) is open.
/// </summary>
public class Envelope {

	/// <summary>
	/// A panel that slides between its laid-out place (open) and that place plus an offset
	/// (closed), with the menu cursor of the items on it.
	/// </summary>
	public class Slider {

		public readonly Transform Parent;
		readonly Vector3 Opened, Closed;
		bool IsOpen = true;
		MenuCursor _Cursor;
		GameObject View;

		public Slider (Transform parent, Vector3 offset) {
			Parent = parent;
			Opened = parent.localPosition;
			Closed = Opened + offset;
		}

		/// <summary>
		/// The panel's child "Cursor"; found on first use, since only panels with a menu have one.
		/// </summary>
		public MenuCursor Cursor {
			get {
				if (_Cursor == null) _Cursor = new MenuCursor(Parent.Child("Cursor").gameObject);
				return _Cursor;
			}
		}

		/// <summary>
		/// Shows this view of the panel and hides the one shown before.
		/// </summary>
		public void SetView (GameObject view) {
			if (View != null && View != view) View.SetActive(false);
			View = view;
			if (View != null) View.SetActive(true);
		}

		/// <summary>
		/// Slides after delay seconds and returns when the slide ends, so a second panel can start
		/// as this one stops. A panel already in place does not move and returns the delay.
		/// </summary>
		public float Set (bool open, float delay = 0) {
			if (open == IsOpen) return delay;
			IsOpen = open;
			var target = open ? Opened : Closed;
			if (delay > 0)
				VelrotoObject.Delayed(delay, () => Parent.Animate("localPosition", target, MenuRevealer.AnimTime, false));
			else
				Parent.Animate("localPosition", target, MenuRevealer.AnimTime, false);
			return delay + MenuRevealer.AnimTime;
		}
	}

	/// <summary>
	/// The flap is the card's "SideSlide"; it hides behind the card when closed.
	/// </summary>
	public readonly Slider Side;

	public Envelope () {
		Side = new Slider(GameObject.Find("Envelope").transform.Child("SideSlide"), new Vector3(-680f, 0f, 0f));
		Side.Set(false);
	}

	public void OpenSide (bool open) {
		if (open) SoundBanks.MenuCardSlideOpen.Play();
		else SoundBanks.MenuCardSlideClose.Play();
		Side.Set(open);
	}
}
