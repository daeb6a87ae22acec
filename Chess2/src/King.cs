/*
 * The King threatens the eight surrounding squares and has duel immunity. It is protected from
 * capture by its own side unless a rule allows that.
 */
using System;
using System.Collections.Generic;

namespace Chess2
{
    [Serializable]
    public class King : Piece
    {
        public King(Player owner) : base(owner) {}

        /// <summary>
        /// Squares off the board are skipped, so a corner king yields three squares.
        /// </summary>
        public override IEnumerable<Square> Threats(Board board, Square me)
        {
            foreach (var adjacent in Board.Surrounding)
            {
                var threat = me + adjacent;
                if (!Board.Contains(threat))
                {
                    continue;
                }
                yield return threat;
            }
        }

        public override string NiceName()
        {
            return "King";
        }

        public override string Notation()
        {
            return "K";
        }

        /// <summary>
        /// An ally may capture the king only when Rules.CanCaptureAlliedKing is set. This replaces
        /// the base rule instead of adding to it.
        /// </summary>
        protected override bool IsCapturableBy(Situation situation, Piece attacker, Square from, Square to)
        {
            return situation.Rules.CanCaptureAlliedKing || attacker.Team != Team;
        }

        public override DuelingRank DuelingStrength()
        {
            return DuelingRank.DiplomaticImmunity;
        }

        /// <summary>
        /// Light has crossed on ranks with Y of 4 or more, Dark on ranks with Y of 3 or less. Any
        /// other colour never has.
        /// </summary>
        public bool CrossedMidline(Square at)
        {
            switch (Team)
            {
                case Color.Light: return at.Y > 3;
                case Color.Dark: return at.Y < 4;
                default: return false;
            }
        }

        /// <summary>
        /// True when the king is at most one square away on each axis: delta (1,-1) is true, (2,0)
        /// is false.
        /// </summary>
        internal override bool ReverseKingThreat(Square king, Square me, Situation situation)
        {
            var delta = king - me;
            return delta.Dy < 2 && delta.Dy > -2 && delta.Dx < 2 && delta.Dx > -2;
        }
    }
}
