/*
 * The Knight makes the eight L-shaped leaps, ignoring pieces in between.
 */
using System;
using System.Collections.Generic;

namespace Chess2
{
    [Serializable]
    public class Knight : Piece
    {
        public Knight(Player owner) : base(owner) {}
        
        /// <summary>
        /// These are all eight combinations of a 2-step and a 1-step with either sign; subclasses
        /// reuse them.
        /// </summary>
        protected static SquareDelta[] Ls = new[]
        {
            new SquareDelta(2, 1), new SquareDelta(1, 2),
            new SquareDelta(2, -1), new SquareDelta(-2, 1),
            new SquareDelta(-1, 2), new SquareDelta(1, -2),
            new SquareDelta(-2, -1), new SquareDelta(-1, -2),
        };

        public override IEnumerable<Square> Threats(Board board, Square me)
        {
            foreach (var delta in Ls)
            {
                var square = me + delta;
                if (!Board.Contains(square))
                {
                    continue;
                }
                yield return square;
            }
        }

        public override string NiceName()
        {
            return "Knight";
        }

        public override string Notation()
        {
            return "N";
        }

        public override DuelingRank DuelingStrength()
        {
            return DuelingRank.KnightBishop;
        }

        /// <summary>
        /// Signs are dropped first, so delta (-1,2) becomes (1,2): the max is 2 and the min is 1,
        /// giving true.
        /// </summary>
        internal override bool ReverseKingThreat(Square king, Square me, Situation situation)
        {
            var delta = king - me;
            delta = new SquareDelta(Math.Abs(delta.Dx), Math.Abs(delta.Dy));
            return Math.Max(delta.Dx, delta.Dy) == 2 && Math.Min(delta.Dx, delta.Dy) == 1;
        }
    }
}
