/*
 * Answers every decision with a uniformly random legal choice, for quick opponents or playouts.
 * Bids, rewards and duel answers are drawn directly from their integer ranges. Moves are found by
 * checking pieces in random order.
 */
using System;
using WeltaVan;
using System.Linq;

namespace Chess2.AI {
    public class RandomGameController: GameController {
        System.Random Random = Util.NextRandom();

        public RandomGameController(Game game):base(game) {}

        public override CallBluffReward GetCallBluffReward() {
            // Next(2) returns 0 or 1, cast directly to the reward enum.
            return (CallBluffReward) Random.Next(2);
        }

        public override Bid GetDuelAttackerBid(Duel duel) {
            var playerToAct = Game.Situation.Round.Attacker;
            // Next(max + 1) returns 0 through the maximum bid inclusive.
            var val = Random.Next(duel.MaximumBid(playerToAct)+1);
            return new Bid(val);
        }

        public override Bid GetDuelDefenderBid(Duel duel) {
            var playerToAct = Game.Situation.Round.Defender;
            var val = Random.Next(duel.MaximumBid(playerToAct)+1);
            return new Bid(val);
        }

        public override bool OfferDuel(Duel offer) {
            return Random.Next(2) == 1;
        }

        /// <summary>
        /// Takes the first legal move of the first piece, in shuffled order, that has one. It
        /// throws LudemeException when no owned piece has a legal move.
        /// </summary>
        public override Move SelectMove() {
            var pieces = Game.Situation.Position.PiecesOwnedBy(Game.Situation.Round.Attacker.Color);
            pieces = pieces.Shuffled();
            foreach(var piece in pieces){
                var moves = Game.Situation.Turn.PseudoLegalMoves(Game.Situation, piece.Value, piece.Key).Shuffled();
                var legalMoves = Game.Situation.Turn.LegalMoves(Game.Situation, moves, true);
                var legalMove = legalMoves.FirstOrDefault();
                if(legalMove != null){
                    return legalMove;
                }
            }
            throw new LudemeException("No Legal Moves");
        }

        public override PromotionRank SelectPromotion(Square at) {
            return Game.Situation.Turn.LegalPromotions(Game.Situation, at).SelectRandom();
        }
    }
}
