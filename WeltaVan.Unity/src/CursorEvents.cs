/*
 * One set of cursor callbacks per mouse button, fired by GUIManager. Each starts as a no-op, so
 * events nobody sets do nothing.
 */
using System;

namespace WeltaVan {
	public class CursorEvents
	{
		public Action OnEnter = () => {};
		public Action OnExit = () => {};
		public Action OnDown = () => {};
		public Action OnClicked = () => {};
		public Action OnDrag = () => {};
		public Action<GUIReceiver> OnDrop = (target) => {};
		public Action<GUIReceiver> OnDropTarget = (dropped) => {};

		public CursorEvents() {

		}
	}
}
