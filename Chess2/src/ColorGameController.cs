/*
 * Routes each input request to the Light or Dark controller, whichever side Situation.ToAct names
 * at the moment of the call.
 */
using WeltaVan;

namespace Chess2 {
	public class ColorGameController : GameController {
		public GameController Light;
		public GameController Dark;

		public ColorGameController(Game game, GameController light, GameController dark) : base(game) {
			Light = light;
			Dark = dark;
		}

		/// <summary>
		/// Chosen fresh on every call, so this one object serves both sides as roles swap each
		/// round.
		/// </summary>
		GameController ToAct() {
			switch (Game.Situation.ToAct()) {
			case Color.Light:
				return Light;
			case Color.Dark:
				return Dark;
			default:
				Logger.Log(Game.Situation.Todo.Peek().GetType().Name);
				throw new UnknownValueException("Color", Game.Situation.ToAct());
			}
		}

		public override CallBluffReward GetCallBluffReward() {
			return ToAct().GetCallBluffReward();
		}

		public override bool OfferDuel(Duel offer) {
			return ToAct().OfferDuel(offer);
		}

		public override Move SelectMove() {
			return ToAct().SelectMove();
		}

		public override Bid GetDuelAttackerBid(Duel duel) {
			return ToAct().GetDuelAttackerBid(duel);
		}

		public override Bid GetDuelDefenderBid(Duel duel) {
			return ToAct().GetDuelDefenderBid(duel);
		}

		public override PromotionRank SelectPromotion(Square at) {
			return ToAct().SelectPromotion(at);
		}
	}
}
