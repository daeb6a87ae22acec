/*
 * The Jungle Queen moves as a classic knight plus a classic rook, delegating to two private pieces
 * of the same owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Chess2
{
    [Serializable]
    public class JungleQueen : Queen
    {
        private readonly Piece Knight;
        private readonly Piece Rook;

        public JungleQueen(Player owner) : base(owner)
        {
            var classic = new Classic();
            Knight = classic.Knight(owner);
            Rook = classic.Rook(owner);
        }

        public override string NiceName()
        {
            return "Jungle Queen";
        }

        public override IEnumerable<Square> Threats(Board board, Square me)
        {
            return Knight.Threats(board, me).Concat(Rook.Threats(board, me));
        }

        /// <summary>
        /// The rook half uses Threats, which respects blocking pieces, rather than the rook's
        /// geometry-only ReverseKingThreat.
        /// </summary>
        internal override bool ReverseKingThreat(Square king, Square me, Situation situation)
        {
            return Knight.ReverseKingThreat(king, me, situation) ||
                Rook.Threats(situation.Position, me).Contains(king);
        }
    }
}
