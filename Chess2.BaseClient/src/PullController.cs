using Chess2.Networking;
using WeltaVan;


namespace Chess2.BaseClient
{
	/*
	 * Pull from the latest updates. Notably, this supports pulling *several* 
	 * values in a row from the latests updates, and works in conjuction with a "PushController"
	 * to allow turn-by-turn play
	 */
	internal class PullController : GameController
	{
		public ProducerConsumer<GameUpdate> Updates = new ProducerConsumer<GameUpdate>();

		public PullController (Game game) : base(game)
		{
		}

		public override CallBluffReward GetCallBluffReward ()
		{
			// Integer selections are cast straight to the enum; the wire values must match its
			// members.
			return (CallBluffReward)Updates.Pop().Selection.Int;
		}

		public override Bid GetDuelAttackerBid (Duel duel)
		{
			return new Bid(Updates.Pop().Selection.Int);
		}

		public override Bid GetDuelDefenderBid (Duel duel)
		{
			return new Bid(Updates.Pop().Selection.Int);
		}

		public override bool OfferDuel (Duel offer)
		{
			return Updates.Pop().Selection.Int.ToBool();
		}

		public override Move SelectMove ()
		{
			var move = Updates.Pop().Selection.Move;
			// The move is rebuilt from its notation against the current situation so it refers to
			// this game's own state.
			var notation = move.Notation();

			return Move.Deserialize(notation, this.Game.Situation);
		}

		public override PromotionRank SelectPromotion (Square at)
		{
			return (PromotionRank)Updates.Pop().Selection.Int;
		}
	}
}
