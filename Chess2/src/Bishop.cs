/*
 * The Bishop attacks along the four diagonals.
 */
using System;
using System.Collections.Generic;

namespace Chess2
{
    [Serializable]
    public class Bishop : Piece
    {
        public Bishop(Player owner) : base(owner) {}

        /// <summary>
        /// Each diagonal contributes the squares RayToFirstPeice returns, so its reach ends at the
        /// first piece in the way.
        /// </summary>
        public override IEnumerable<Square> Threats(Board board, Square me)
        {
            foreach (var direction in Board.Diagonal)
            {
                foreach (var threat in board.RayToFirstPeice(me, direction))
                {
                    yield return threat;
                }
            }
        }

        public override string NiceName()
        {
            return "Bishop";
        }

        public override string Notation()
        {
            return "B";
        }

        public override DuelingRank DuelingStrength()
        {
            return DuelingRank.KnightBishop;
        }

        /// <summary>
        /// Geometry only, with no check for blockers: delta (3,-3) gives true and (2,1) gives
        /// false.
        /// </summary>
        internal override bool ReverseKingThreat(Square king, Square me, Situation situation)
        {
            var delta = king - me;
            return Math.Abs(delta.Dx) == Math.Abs(delta.Dy);
        }
    }
}
