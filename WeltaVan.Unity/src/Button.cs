using System;
using UnityEngine;

namespace WeltaVan{
	public class Button : VelrotoObject{

		/// <summary>
		/// Sizes the collider from the combined renderer bounds. This throws when the object is
		/// inactive or has no enabled renderer. With alsoCallOnRightMouseDown, the right button's
		/// press, drag and drop call the left button's handlers, as they are set at that time.
		/// </summary>
		public static GUIReceiver AddReceiver(GameObject gameObject, bool fixSpace = true, bool alsoCallOnRightMouseDown = false){
			GUIReceiver receiver = Button.AddReceiver(gameObject, gameObject.Bounds(), fixSpace);
			if(alsoCallOnRightMouseDown){
				receiver.Right.OnDown = () => receiver.Cursor.OnDown();
				receiver.Right.OnDrag = () => receiver.Cursor.OnDrag();
				receiver.Right.OnDrop = (target) => receiver.Cursor.OnDrop(target);
			}
			return receiver;
		}

		private static GUIReceiver AddReceiver(GameObject gameObject, Bounds bounds, bool fixSpace){
			BoxCollider collider = gameObject.AddComponent<BoxCollider>();
			// Extents are half-sizes, so doubling them gives the full box size.
			Vector3 size = bounds.extents * 2.0f;
			// BoxCollider size and center are local. With fixSpace, the world-space bounds are
			// mapped into this object's space.
			if(fixSpace){
				size = gameObject.transform.InverseTransformPoint(size) - gameObject.transform.InverseTransformPoint(Vector3.zero);
			}
			Vector3 center = bounds.center;
			if(fixSpace){
				center = gameObject.transform.InverseTransformPoint(center);
			}
			collider.size = size;
			collider.center = center;
			// A trigger, so it does not physically push other bodies.
			collider.isTrigger = true;
			return gameObject.AddComponent<GUIReceiver>();
		}

		/// <summary>
		/// Bounds are taken from the parent before reparenting. The parent's layer is then copied
		/// over.
		/// </summary>
		public Button(VelrotoObject parent, Action OnClicked) : this(
			parent.gameObject.Bounds(),
			OnClicked
		){
			this.Parent(parent, false);
			this.gameObject.layer = parent.gameObject.layer;
		}

		public Button(
			Bounds bounds,
			Action OnClicked = null,
			Action OnCursorEnter = null,
			Action OnCursorExit = null,
			bool fixSpace = false
		){
			GUIReceiver receiver = Button.AddReceiver(this.gameObject, bounds, fixSpace);

			// A null callback leaves the receiver's existing handler in place.
			if(OnClicked != null){
				receiver.Cursor.OnClicked = OnClicked;
			}

			if(OnCursorEnter != null){
				receiver.Cursor.OnEnter = OnCursorEnter;
			}

			if(OnCursorExit != null){
				receiver.Cursor.OnExit = OnCursorExit;
			}
		}
	}

}
