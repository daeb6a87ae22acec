/*
 * Lists every answer a player could give to each kind of decision the game asks for, using the
 * same method names as the controllers. Moves and promotions come from the current turn's legality
 * checks. Duel offers and call-bluff rewards are fixed two-item lists. Bids run upward from zero
 * to the acting player's maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeltaVan;
using WeltaVan.AI;

namespace Chess2.AI {

    ///<summary>Generates all the legal moves that can be played</summary>
    public static class LegalMoveGenerator {
        public static IEnumerable<Move> SelectMove(Game game){
            return game.Situation.Turn.LegalMoves(game.Situation, true);
        }

        public static IEnumerable<PromotionRank> SelectPromotion(Game game, Square at){
            return game.Situation.Turn.LegalPromotions(game.Situation, at);
        }

        /// <summary>
        /// Offers are listed as accept first, then decline.
        /// </summary>
        public static IEnumerable<Boolean> OfferDuel(Game game, Duel offer) {
            yield return true;
            yield return false;
        }

        public static IEnumerable<Bid> GetDuelAttackerBid(Game game, Duel duel) {
            // The count is one more than the maximum bid, so a range starting at zero includes the
            // maximum bid itself.
            return Sequences.Count(duel.MaximumBid(game.Situation.Round.Attacker)+1).Select(i => new Bid(i));
        }

        public static IEnumerable<Bid> GetDuelDefenderBid(Game game, Duel duel) {
            return Sequences.Count(duel.MaximumBid(game.Situation.Round.Defender)+1).Select(i => new Bid(i));
        }

        public static IEnumerable<CallBluffReward> GetCallBluffReward(Game game) {
            yield return CallBluffReward.GainStone;
            yield return CallBluffReward.RemoveStone;
        }
    }
}
