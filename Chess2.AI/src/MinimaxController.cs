/*
 * Lets the minimax search play as a game controller. Moves come from a search on a copy of the
 * game. Promotions, duel bids and bluff rewards are picked at random among the legal options, and
 * duels are never offered.
 */
using System;
using WeltaVan;

namespace Chess2.AI {
	public class MinimaxController : GameController {
		private Func<Game, double> Scorer;
		
		public MinimaxController(Game game, Func<Game, double> scorer) : base(game){
			Scorer = scorer;
			// Records history so SelectMove can rebuild a copy from it.
			game.AddHistory();
		}

		public override Move SelectMove() {
			// The search steps and undoes on this copy, leaving the live game untouched.
			var copy = Game.CopyFromHistory();
			bool isMax = copy.Situation.ToAct() == Color.Light;
			// Depth 0 means each root child is scored directly; its first selection is the move.
			return new Minimax(Scorer).Iterate(copy, 0, isMax).Selections[0].Move;
		}

		public override PromotionRank SelectPromotion(Square square) {
			return LegalMoveGenerator.SelectPromotion(Game, square).SelectRandom();
		}

		public override bool OfferDuel(Duel offer) {
			return false;
		}

		public override Bid GetDuelAttackerBid(Duel duel) {
			return LegalMoveGenerator.GetDuelAttackerBid(Game, duel).SelectRandom();
		}

		public override Bid GetDuelDefenderBid(Duel duel) {
			return LegalMoveGenerator.GetDuelDefenderBid(Game, duel).SelectRandom();
		}

		public override CallBluffReward GetCallBluffReward() {
			return LegalMoveGenerator.GetCallBluffReward(Game).SelectRandom();
		}
	}
}
