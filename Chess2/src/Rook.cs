/*
 * The Rook attacks along ranks and files.
 */
using System;
using System.Collections.Generic;

namespace Chess2
{
    [Serializable]
    public class Rook : Piece
    {
        public Rook(Player owner) : base(owner) {}

        /// <summary>
        /// Each of the four orthogonal directions contributes the squares RayToFirstPeice returns.
        /// </summary>
        public override IEnumerable<Square> Threats(Board board, Square me)
        {
            foreach (var direction in Board.Orthogonal)
            {
                foreach (var threat in board.RayToFirstPeice(me, direction))
                {
                    yield return threat;
                }
            }
        }

        public override string NiceName()
        {
            return "Rook";
        }

        public override string Notation()
        {
            return "R";
        }

        public override DuelingRank DuelingStrength()
        {
            return DuelingRank.Rook;
        }

        /// <summary>
        /// Geometry only: true for any shared rank or file, such as delta (0,5). Blocking is left
        /// to the caller's candidate squares.
        /// </summary>
        internal override bool ReverseKingThreat(Square king, Square me, Situation situation)
        {
            var delta = king - me;
            return delta.Dy == 0 || delta.Dx == 0;
        }
    }
}
