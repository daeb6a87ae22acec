/*
 * Provides a knight whose threat squares and reverse king-threat checks are computed by
 * EmpoweredPieceExtensions, which is handed this piece. BaseThreats and BaseReverseKingThreat
 * expose the plain Knight logic that the overrides would otherwise hide.
 */
using System.Collections.Generic;

namespace Chess2
{
    public class EmpoweredKnight : Knight, EmpoweredPiece
    {
        public EmpoweredKnight(Player owner)
            : base(owner)
        {
        }
        
        public override IEnumerable<Square> Threats(Board board, Square me)
        {
            return EmpoweredPieceExtensions.EmpoweredThreats(this, board, me);
        }

        /// <summary>
        /// Calls base rather than Threats, so this returns plain knight threats and does not
        /// recurse into the empowered override.
        /// </summary>
        public IEnumerable<Square> BaseThreats(Board board, Square me)
        {
            return base.Threats(board, me);
        }

        /// <summary>
        /// Likewise reaches the plain Knight check without going back through the override below.
        /// </summary>
        public bool BaseReverseKingThreat(Square king, Square me, Situation situation)
        {
            return base.ReverseKingThreat(king, me, situation);
        }

        internal override bool ReverseKingThreat(Square king, Square me, Situation situation)
        {
            return EmpoweredPieceExtensions.EmpoweredReverseKingThreat(this, king, me, situation);
        }

        public override string NiceName()
        {
            return "Empowered Knight";
        }
    }
}
