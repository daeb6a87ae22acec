/*
 * Answers exactly one decision with a preset selection function and then drops it. A second call
 * of any kind therefore throws a NullReferenceException. IntOrMove carries either a move or an
 * integer code for promotions, bids, duel answers and rewards. It is the common currency between
 * controllers and the search.
 */
using System;

namespace Chess2 {
    public class OneMoveController: GameController {
        Func<IntOrMove> Selection;

        public OneMoveController(Func<IntOrMove> selection, Game game):base(game) {
            Selection = selection;
        }

        public override Move SelectMove() {
            // The selection is read before being cleared, so it is called exactly once.
            var result = Selection().Move;
            Selection = null;
            return result;
        }

        public override PromotionRank SelectPromotion(Square at) {
            var result = (PromotionRank) Selection().Int;
            Selection = null;
            return result;
        }

        public override Boolean OfferDuel(Duel offer) {
            // Any nonzero integer means the duel is accepted.
            var result = Selection().Int != 0;
            Selection = null;
            return result;
        }

        public override Bid GetDuelAttackerBid(Duel duel) {
            var result = new Bid(Selection().Int);
            Selection = null;
            return result;
        }

        public override Bid GetDuelDefenderBid(Duel duel) {
            var result = new Bid(Selection().Int);
            Selection = null;
            return result;
        }

        public override CallBluffReward GetCallBluffReward() {
            var result = (CallBluffReward) Selection().Int;
            Selection = null;
            return result;
        }
    }

    [Serializable]
    public class IntOrMove {
        public Move Move;
        public int Int = -1;
        public IntOrMove(int i){
            Int = i;
        }
        public IntOrMove(Move m){
            Move = m;
        }
        /// <summary>
        /// The move's notation is preferred when a move is present, so a move-based value never
        /// prints -1.
        /// </summary>
        public override string ToString() {
            if(Move != null){
                return Move.Notation();
            }
            return Int.ToString();
        }
    }
}
