/*
 * Turns mouse drags on the board into a movement delta, LatestValue, that other code can read to
 * rotate the view. Start registers the single Instance and adds click receivers to this object and
 * to the parent's "Squares" child, flattening both colliders. It then wires the cursor callbacks:
 * pressing stores the start point, each drag publishes the negated movement since the last event,
 * and dropping resets the delta to zero. EnableRotation switches the drag collider on and off, and
 * on PC a rotate cursor appears while hovering.
 */
using WeltaVan;
using UnityEngine;

class BoardDragCamera : VelrotoBehavior
{
  static BoxCollider Collider;
  static bool _EnableRotation;
  public static BoardDragCamera Instance;
  Vector2 PrevMouse;
  public static Vector2 LatestValue { get; protected set; } // Latest mouse difference

  public static bool EnableRotation
  {
    get { return _EnableRotation; }
    set
    {
      // Clearing the delta on disable stops readers from acting on the last drag value after
      // rotation is switched off.
      if (!value) LatestValue = Vector2.zero;
      // Collider is null until Start runs, so the flag is only stored here and Start applies it.
      if (Collider != null)
        Collider.enabled = value;
      _EnableRotation = value;
    }
  }

  Vector2 MousePosition
  {
    get
    {
      // Both axes are divided by Screen.width so x and y share one scale. For example, width 1000
      // and mouse (500, 250) give (1, 0.5).
      Vector3 ScreenNormalized = 2 * (Input.mousePosition / Screen.width);
      return new Vector2(ScreenNormalized.x, ScreenNormalized.y);
    }
  }

  public void Start()
  {
    // Instance is set once and never cleared in this class, so any second Start throws.
    if (Instance != null)
      throw new System.NotImplementedException("Only one instance allowed");
    Instance = this;
    var receiver = Button.AddReceiver(gameObject, alsoCallOnRightMouseDown: true);
    Collider = receiver.GetComponent<BoxCollider>();
    Collider.size = new Vector3(Collider.size.x, Collider.size.y * 0.1f, Collider.size.z);
    Collider.enabled = EnableRotation;
    var BackGroundReceiver = Button.AddReceiver(gameObject.transform.parent.Child("Squares").gameObject, alsoCallOnRightMouseDown: true);
    var BackGroundCollider = BackGroundReceiver.GetComponent<BoxCollider>();
    BackGroundCollider.size = new Vector3(BackGroundCollider.size.x, BackGroundCollider.size.y * 0.01f, BackGroundCollider.size.z);

    if (Platforms.Current == Platforms.PC)
    {
      var rotateCursor = new CursorManager.Cursor
      {
        Texture = Loader.Load<Texture2D>("CursorRotate"),
        Hotspot = new Vector2(27, 25),
        RotationSpeed = 20,
      };
      receiver.Cursor.OnEnter = delegate { CursorManager.Secondary = rotateCursor; };
      receiver.Cursor.OnExit = delegate { CursorManager.Secondary = null; };
    }
    receiver.Cursor.OnDown = delegate { PrevMouse = MousePosition; };
    // Worked example: PrevMouse (1.0, 0.5) and current (1.1, 0.5) give LatestValue (-0.1, 0).
    // PrevMouse then advances, so each delta covers only the movement since the previous drag
    // event.
    receiver.Cursor.OnDrag = delegate { LatestValue = -1 * (MousePosition - PrevMouse); PrevMouse = MousePosition; };
    receiver.Cursor.OnDrop = delegate { LatestValue = Vector2.zero; };
  }
}
