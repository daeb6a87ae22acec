/*
 * Loads a piece's prefab by its type and team, using the plain Rook and King prefabs for the
 * castling variants. The prefab holds Traditional and Flat children whose original scales are
 * recorded. Show scales the chosen child to its recorded size and the other child to zero, either
 * at once or over 0.4 seconds. Each child's materials get their own render queue.
 */
using System;
using System.Collections.Generic;
using Chess2;
using WeltaVan;
using UnityEngine;


/// <summary>
/// Render the view of a chess piece.
/// Actually two views - transparent or three dimensional
/// </summary>
internal class PieceView : VelrotoObject
{
    public readonly Piece Model;
    public readonly VelrotoObject View;

    public enum Viewer { Traditional, Flat };
    List<Vector3> scales = new List<Vector3>(2);

    public PieceView(Piece piece, Chess2.Color viewFrom)
    {
        Model = piece;

        var type = piece.GetType();
        if (type == typeof(CastlingRook))
            type = typeof(Rook);
        else if (type == typeof(CastlingKing))
            type = typeof(King);

        View = new Prefab("Pieces/{0}{1}".FormatX(type.Name, piece.Team));
        View.gameObject.transform.parent = gameObject.transform;

        var traditional = SubView(Viewer.Traditional);
        var flat = SubView(Viewer.Flat);

        // The flat child is turned 180 degrees for a dark-side viewer.
        if (viewFrom == Chess2.Color.Dark)
            flat.Rotate(
                new Vector3(0, 180, 0));

        scales.Add(new Vector3());
        scales.Add(new Vector3());

        // Indexed by the Viewer value: Traditional is 0 and Flat is 1, which Show relies on.
        scales[0] = traditional.localScale;
        scales[1] = flat.localScale;

        Action<Viewer, int> ChangeRenderQueue = (v, queue) =>
        {
            var sub = SubView(v);
            foreach (Transform t in sub.Hierarchy())
            {
                if (t.renderer == null)
                    continue;
                // This sets the shared material, so the queue applies to every renderer that uses
                // the same material.
                t.renderer.sharedMaterial.renderQueue = queue;
            }
        };

        ChangeRenderQueue(Viewer.Flat, RenderQueueGame.Flat);
        ChangeRenderQueue(Viewer.Traditional, RenderQueueGame.Traditional);
    }

    public Transform SubView(Viewer which)
    {
        return View.gameObject.transform.Child(which.ToString());
    }

    public void Show(Viewer which, bool instant)
    {
        Action<Viewer, bool> ShowView = (view, active) =>
        {
            var subview = SubView(view);

            var scale = new Vector3(0, 0, 0);
            if (active)
                scale = scales[(int)which];

            if (instant)
                subview.localScale = scale;
            else
                subview.Animate("localScale", scale, 0.4f);
        };

        // Example: (0 + 1) % 2 = 1, so showing Traditional hides Flat, and showing Flat hides
        // Traditional.
        var opposite = (Viewer)(((int)which + 1) % 2);
        ShowView(which, true);
        ShowView(opposite, false);
    }
}
