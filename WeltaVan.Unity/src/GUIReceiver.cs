/*
 * Component holding one CursorEvents set per mouse button: Cursor for left, Right, Middle.
 */
using WeltaVan;

namespace WeltaVan {
	public class GUIReceiver : VelrotoBehavior
	{
		public readonly CursorEvents Cursor = new CursorEvents();
		public readonly CursorEvents Right = new CursorEvents();
		public readonly CursorEvents Middle = new CursorEvents();
	}
}
