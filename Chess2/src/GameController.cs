/*
 * Is the base for anything that answers a game's decisions, bound to one Game. Subclasses supply
 * each decision, whether by history, search, randomness or a single preset answer.
 */
using System;

namespace Chess2 {

    public abstract class GameController {
        public readonly Game Game;
        public abstract Move SelectMove();
        public abstract PromotionRank SelectPromotion(Square at);
        public abstract Boolean OfferDuel(Duel offer);
        public abstract Bid GetDuelAttackerBid(Duel duel);
        public abstract Bid GetDuelDefenderBid(Duel duel);
        public abstract CallBluffReward GetCallBluffReward();

        public GameController(Game game){
            Game = game;
        }
    }
}
