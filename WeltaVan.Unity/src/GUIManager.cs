/*
 * Turns mouse input into GUI events for each button. Each frame, Update casts one ray from the
 * camera through the screen position that the static input function returns. It passes the
 * GUIReceiver that was hit, or null, to three Clickers built in Awake, one each for the left,
 * right and middle buttons. Each Clicker keeps its own press, drag and hover state from frame to
 * frame. It uses its selector to choose which of the receiver's CursorEvents sets to fire.
 * SetInputFunction must be called first; until then Hit returns null every frame.
 */
using WeltaVan;
using UnityEngine;

namespace WeltaVan {
	public class GUIManager : VelrotoBehavior
	{
		public delegate Vector2? InputPositionDelegate();

		public LayerMask Mask;

		static InputPositionDelegate InputPositionFunction;
		Clicker[] Clickers;

		public static void SetInputFunction(InputPositionDelegate func)
		{
			InputPositionFunction = func;
		}

		void Awake()
		{
			Clickers = new Clicker[] {
				new Clicker {
					ButtonID = Mouse.ButtonLeft,
					CursorEvents = (receiver) => receiver.Cursor,
				},
				new Clicker {
					ButtonID = Mouse.ButtonRight,
					CursorEvents = (receiver) => receiver.Right,
				},
				new Clicker {
					ButtonID = Mouse.ButtonMiddle,
					CursorEvents = (receiver) => receiver.Middle,
				}
			};
		}

		GUIReceiver Hit()
		{
			var camera = this.camera;

			if (InputPositionFunction == null) {
				return null;

			}
			var input = InputPositionFunction();
			if (input == null) {
				return null;
			}

			var position = new Vector3(input.Value.x, input.Value.y);

			var ray = camera.ScreenPointToRay(position);
			
			RaycastHit hit;
			// The ray stops at the far clip plane and only hits colliders on layers in Mask.
			Physics.Raycast(ray, out hit, camera.farClipPlane, Mask);
			
			if (hit.collider == null) {
				return null;
			}

			var hitObject = hit.collider.gameObject;
			// Events sent by the object clicked.
			return hitObject.GetComponent<GUIReceiver>();
		}

		void Start()
		{

		}

		void Update()
		{
			var receiver = Hit();
			foreach (var Clicker in Clickers) {
				Clicker.Events(receiver);
			}
		}

		protected class Clicker
		{
			bool WasDown;
			GUIReceiver Clicking;
			GUIReceiver Dragging;
			GUIReceiver Entered;
			public int ButtonID;
			public System.Func<GUIReceiver, CursorEvents> CursorEvents;

			public void Events(GUIReceiver hit)
			{
				var IsDown = Input.GetMouseButton(ButtonID);

				if (IsDown) {
					if (Dragging != null) {
						CursorEvents(Dragging).OnDrag();
					} else if (!WasDown) {
						// The drag target is fixed on the frame the button goes down, even if that
						// is null. OnDrag starts on the next held frame.
						Dragging = hit;
					}
				} else {
					// On release the dragged object gets OnDrop with the target, and the target
					// gets OnDropTarget with the dragged object.
					if (Dragging != null) {
						CursorEvents(Dragging).OnDrop(hit);
						if (hit != null) {
							CursorEvents(hit).OnDropTarget(Dragging);
						}
					}
					Dragging = null;
				}

				// Hover only changes while the button is up. Moving over other objects during a
				// drag fires Exit and Enter once, at release.
				if (!IsDown && hit != Entered) {
					if (Entered != null) {
						CursorEvents(Entered).OnExit();
					}
					if (hit != null) {
						CursorEvents(hit).OnEnter();
					}
					Entered = hit;
				}

				if (IsDown & !WasDown) {
					Clicking = hit;
					if (hit != null) {
						CursorEvents(hit).OnDown();
					}
				} else if(WasDown & !IsDown & Clicking != null && Clicking == hit) {
					CursorEvents(Clicking).OnClicked();
					Clicking = null;
				}
				WasDown = IsDown;
			}
		}
	}
}
