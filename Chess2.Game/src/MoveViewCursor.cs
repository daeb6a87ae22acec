/*
 * Draws a glowing marker over a board square, with an optional sprite on top, and keeps the square
 * it stands on. SetSquare animates the marker to a new square, plays a sound and reports the old
 * and new squares to Moved. Move steps by offsets clamped to the 8 by 8 board.
 */
using System;
using Chess2;
using WeltaVan;
using UnityEngine;


internal class MoveViewCursor : VelrotoObject
{
    public Square Position { get; protected set; }
    public Action<Square, Square> Moved;


    public MoveViewCursor(Square initial, string sprite, float scale)
    {
        Position = initial;

        // An empty sprite name gives only the glow, as with the selection marker in
        // MoveSelectionView.
        if (sprite != string.Empty)
        {
            var top = new WeltaVan.Sprite(new MaterialX(sprite));
            top.Parent(this);
        }

        WeltaVan.Sprite glow = new WeltaVan.Sprite(new MaterialX("CursorGlow"));
        glow.Parent(this);
        GlowForever(glow.gameObject);

        // With scale 1, the marker is 5 units on each side; it is turned 90 degrees to lie flat on
        // the board.
        gameObject.transform.localScale =
            new Vector3(5 * scale, 5 * scale, 5 * scale);
        gameObject.transform.localEulerAngles =
            new Vector3(90, 0, 0);  // flat

        BoardView.MoveTo(this, Position);
    }

    static void GlowForever(GameObject gameObject)
    {
        // The alpha eases between 0.5 and 1 and ping-pongs without end.
        var curve = AnimationCurve.EaseInOut(0, 0.5f, 1, 1);
        curve.postWrapMode = WrapMode.PingPong;
        curve.preWrapMode = WrapMode.PingPong;
        curve.Play<Material>(gameObject, "_Color.a");
        gameObject.GetComponent<Animation>().wrapMode = WrapMode.PingPong;
    }

    public void SetSquare(Square newCursor)
    {
        // Returns early for the same square, so Moved is not raised and no sound plays.
        if (newCursor.Equals(Position))
            return;

        var oldCursor = Position;
        Position = newCursor;
        gameObject.transform.Animate(
            "localPosition",
            BoardView.MoveTo(
                gameObject.transform.localPosition,
                Position),
            0.125f,
            true);

        Sound.Play(SoundBanks.GameCursorMoved, gameObject);
        // Moved must be assigned before the first move to a new square.
        Moved(oldCursor, newCursor);
    }

    public void Move(int x, int y)
    {
        // Example: at (7,3), Move(1,0) clamps back to (7,3), and SetSquare then returns without
        // doing anything.
        var to = new Square(
            Mathf.Clamp(Position.X + x, 0, 7),
            Mathf.Clamp(Position.Y + y, 0, 7));
        SetSquare(to);
    }
}
