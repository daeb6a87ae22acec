/*
 * Resolving a Promotion performs the wrapped Teleport first, then a pawn upgrade at the
 * destination square. The upgrade flags the pawn and pushes a PromotionPhase, so the new piece is
 * chosen in a later phase.
 */
using WeltaVan;
using System;

namespace Chess2
{
[Serializable]
internal class Promotion : Move
{
    private readonly Teleport First;

    public Promotion(Teleport first)
    {
        this.First = first;
    }

    /// <summary>
    /// Without a capture the upgrade runs now and null is returned. With a capture, the upgrade is
    /// stored in the returned Capture's FollowUp instead of running.
    /// </summary>
    public override Capture Resolve(Situation situation, Undo undo)
    {
        var result = this.First.Resolve(situation, undo);
        var continuation = new UpgradePawn(this.First.To);
        if (result == null)
        {
            return continuation.Resolve(situation, undo);
        }
        else
        {
            result.FollowUp = continuation;
            return result;
        }
    }

    public override Square RepresentativeSquare()
    {
        return this.First.RepresentativeSquare();
    }

    public override string Notation()
    {
        return this.First.To.Notation();
    }

    class UpgradePawn : Move
    {
        readonly Square At;

        public UpgradePawn(Square at)
        {
            this.At = at;
        }

        public override Capture Resolve(Situation situation, Undo undo)
        {
            // The destination square must hold a Pawn; any other piece makes the cast throw
            // InvalidCastException.
            var pawn = (Pawn)situation.Position.GetPiece(this.At);

            if (undo != null)
            {
                var wasPromoting = pawn.IsPromoting;
                // Restores the previous IsPromoting; the PromotionPhase push below is undone
                // through the same undo.
                undo.Push(() => { pawn.IsPromoting = wasPromoting; });
            }

            pawn.IsPromoting = true;
            situation.Todo.Push(new PromotionPhase(this.At), undo);

            return null;
        }

        public override string Notation()
        {
            return "?";
        }

        public override Square RepresentativeSquare()
        {
            return this.At;
        }
    }
}
}
