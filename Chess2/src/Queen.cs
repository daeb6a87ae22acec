/*
 * The Queen attacks along all eight lines.
 */
using System;
using System.Collections.Generic;

namespace Chess2
{
    [Serializable]
    public class Queen : Piece
    {
        public Queen(Player owner) : base(owner) {}

        /// <summary>
        /// Each direction in Board.Surrounding contributes the squares RayToFirstPeice returns.
        /// </summary>
        public override IEnumerable<Square> Threats(Board board, Square me)
        {
            foreach (var direction in Board.Surrounding)
            {
                foreach (var threat in board.RayToFirstPeice(me, direction))
                {
                    yield return threat;
                }
            }
        }

        public override string NiceName()
        {
            return "Queen";
        }

        public override string Notation()
        {
            return "Q";
        }

        public override DuelingRank DuelingStrength()
        {
            return DuelingRank.Queen;
        }

        /// <summary>
        /// Geometry only: same rank, file or diagonal. Blockers are not checked here, because the
        /// candidate squares in Army.KingThreats already come from rays that stop at the first
        /// piece.
        /// </summary>
        internal override bool ReverseKingThreat(Square king, Square me, Situation situation)
        {
            var delta = king - me;
            return delta.Dy == 0 || delta.Dx == 0 || Math.Abs(delta.Dx) == Math.Abs(delta.Dy);
        }
    }
}
