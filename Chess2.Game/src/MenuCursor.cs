/*
 * Brackets a selected menu object with two side markers, the Left and Right children of Parent.
 * Select passes the target to MoveToSelection, which builds world positions from the target's
 * bounds, converts them into each marker's parent space, and either snaps or animates the markers
 * there. The stored Target decides which: the first selection snaps, later ones play a sound and
 * animate.
 */
using WeltaVan;

using UnityEngine;

/// <summary>
/// Cursor used in menus.
/// </summary>
public class MenuCursor 
{
    /// <summary>The GameObject that this cursor is associated with.</summary>
    public readonly GameObject/*!*/ Parent;
	/// <summary>The pyramid of the left side cursor.</summary>
	private Transform/*!*/ Left;
	/// <summary>The pyramid of the right side cursor.</summary>
	private Transform/*!*/ Right;
    /// <summary>The currently selected object.</summary>
	private GameObject Target;

    /// <summary>
    /// The x part is mirrored: it is added on the left and subtracted on the right. With bounds x
    /// from 100 to 300 and x 5, the markers go to 75 and 325. The y and z parts shift both markers
    /// alike.
    /// </summary>
    public Vector3 OffsetLeft;

    // ================================================================================================================
    public MenuCursor(GameObject/*!*/ parent)
    {
        Parent = parent;
        Left = Parent.transform.Child("Left");
        Right = Parent.transform.Child("Right");
    }

    // ================================================================================================================
    private void MoveToSelection(GameObject/*!*/ target)
    {
		// The previous target is kept so the markers snap when nothing was selected before.
		GameObject oldTarget = Target;
		Target = target;

		// A null target clears the selection and leaves the markers where they are, so the next
		// selection snaps.
		if (Target == null)
			return;

		Bounds targetBounds = Target.Bounds();
		Vector3 targetCenter = targetBounds.center;
		Vector3 leftTargetWorld = new Vector3(
			targetBounds.min.x - 30f + this.OffsetLeft.x,
			targetCenter.y + this.OffsetLeft.y,
			Left.position.z + this.OffsetLeft.z
            );

		Vector3 rightTargetWorld = new Vector3(
			targetBounds.max.x + 30f - this.OffsetLeft.x,
			targetCenter.y + this.OffsetLeft.y,
			Right.position.z + this.OffsetLeft.z
            );

		// The world points are converted into each parent's space because localPosition is what
		// gets set.
		Vector3 leftTarget = Left.parent.InverseTransformPoint(leftTargetWorld);
		Vector3 rightTarget = Right.parent.InverseTransformPoint(rightTargetWorld);

		if (oldTarget == null)
        {
			Left.localPosition = leftTarget;
			Right.localPosition = rightTarget;
        }
        else
        {
		    Sound.Play(SoundBanks.MenuCursorMoved);
		    Left.Animate("localPosition", leftTarget, 0.2f);
		    Right.Animate("localPosition", rightTarget, 0.2f);
        }
	}

    // ================================================================================================================
    public void Select(GameObject/*!*/ target)
    {
        this.MoveToSelection(target);
    }
}
