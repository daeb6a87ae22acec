/*
 * Wraps another move so that, before the wrapped move runs, the piece making it is marked as
 * having moved. Undo restores the earlier flag, and notation and representative square come
 * unchanged from the wrapped move.
 */
using System;
using WeltaVan;

namespace Chess2
{
    [Serializable]
    class NoCastlingMove : Move
    {
        readonly Move Actual;
        /// <summary>
        /// The square the moving piece stands on before the move, not a player.
        /// </summary>
        readonly Square Owner;

        public NoCastlingMove(Move actual, Square owner)
        {
            Owner = owner;
            Actual = actual;
        }

        public override Square RepresentativeSquare()
        {
            return Actual.RepresentativeSquare();
        }

        public override string Notation()
        {
            return Actual.Notation();
        }

        public override Capture Resolve(Situation situation, Undo undo)
        {
            // The piece must be looked up before Actual.Resolve moves it off Owner, and the cast
            // needs that piece to implement ICastlingPiece.
            ICastlingPiece owner = (ICastlingPiece)situation.Position.GetPiece(Owner);
            if (undo != null)
            {
                // The old value is captured so undo restores it exactly; for a first move that
                // value is false.
                bool hadMoved = owner.HasMoved;
                undo.Push(() =>
                {
                    owner.HasMoved = hadMoved;
                } );
            }
            owner.HasMoved = true;
            return Actual.Resolve(situation, undo);
        }
    }
}
