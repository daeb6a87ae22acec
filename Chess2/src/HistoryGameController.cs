/*
 * Replays a recorded game's decisions, then hands over to another controller. Each decision kind
 * has its own enumerator over the history, captured at construction. Every call takes the next
 * recorded answer of that kind, in order. Once a kind's recording is exhausted, calls of that kind
 * go to NextController. Other kinds continue from their own recordings until they run out too.
 * This lets a simulation reproduce the real game up to the present before new choices begin.
 */
using System;
using System.Collections.Generic;

namespace Chess2{

    public class HistoryGameController: GameController {
        /// <summary>
        /// Holds one cursor per decision kind, so consuming moves does not advance bids or offers.
        /// </summary>
        private class HistoryEnumerable {
            public readonly IEnumerator<CallBluffReward> CallBluffRewards;
            public readonly IEnumerator<Bid> DuelAttackerBids;
            public readonly IEnumerator<Bid> DuelDefenderBids;
            public readonly IEnumerator<Boolean> DuelOffers;
            public readonly IEnumerator<Move> Moves;
            public readonly IEnumerator<PromotionRank> Promotions;


            public HistoryEnumerable(History history) {
                CallBluffRewards = history.CallBluffRewards.GetEnumerator();
                DuelAttackerBids = history.DuelAttackerBids.GetEnumerator();
                DuelDefenderBids = history.DuelDefenderBids.GetEnumerator();
                DuelOffers = history.DuelOffers.GetEnumerator();
                Moves = history.Moves.GetEnumerator();
                Promotions = history.Promotions.GetEnumerator();
            }
        }

        readonly HistoryEnumerable History;
        protected readonly GameController NextController;

        public HistoryGameController(Game game, Game history, GameController nextController):base(game){
            History = new HistoryEnumerable(history.History);
            NextController = nextController;
        }

        public override CallBluffReward GetCallBluffReward() {
            // MoveNext returning false means no recorded reward is left, so the next controller
            // decides.
            if(!History.CallBluffRewards.MoveNext()){
                return NextController.GetCallBluffReward();
            }
            return History.CallBluffRewards.Current;
        }

        public override Bid GetDuelAttackerBid(Duel duel) {
            if(!History.DuelAttackerBids.MoveNext()){
                return NextController.GetDuelAttackerBid(duel);
            }
            return History.DuelAttackerBids.Current;
        }

        public override Bid GetDuelDefenderBid(Duel duel) {
            if(!History.DuelDefenderBids.MoveNext()){
                return NextController.GetDuelDefenderBid(duel);
            }
            return History.DuelDefenderBids.Current;
        }

        public override bool OfferDuel(Duel offer) {
            if(!History.DuelOffers.MoveNext()){
                return NextController.OfferDuel(offer);
            }
            return History.DuelOffers.Current;
        }

        public override Move SelectMove() {
            if(!History.Moves.MoveNext()){
                return NextController.SelectMove();
            }
            return History.Moves.Current;
        }

        /// <summary>
        /// Promotions also come from their own cursor, independent of moves.
        /// </summary>
        public override PromotionRank SelectPromotion(Square At) {
            if(!History.Promotions.MoveNext()){
                return NextController.SelectPromotion(At);
            }
            return History.Promotions.Current;
        }
    }
}
