/*
 * Plays one color in a networked game. Each decision is first taken from Parent, then sent to the
 * server through Client.UpdateGame, and the method blocks on Wait until that request finishes. The
 * value actually returned comes from Child, which GameUpdater sets to the shared PullController,
 * so the game applies the decision as it was read back from the server's update.
 */
using Chess2.Networking;
using WeltaVan;


namespace Chess2.BaseClient
{
	/*
	 * Take results from a parent controller and then Push them to the given "Client"
	 * in the form of user actions. It then pulls the corresponding result from the Child
	 * controller, if needed.
	 */
	internal class PushController : GameController
	{
		private GameController Parent;
		private GameController Child;
		private Client Client;

		public PushController (Game game, GameController parent, GameController child, Client client) : base(game)
		{
			Parent = parent;
			Child = child;
			Client = client;
		}

		public override Move SelectMove ()
		{
			var parentRes = Parent.SelectMove();
			// The move is sent before Child is asked, so the value read back corresponds to the
			// decision just sent.
			Client.UpdateGame(new IntOrMove(parentRes)).Wait();
			return Child.SelectMove();
		}
		public override PromotionRank SelectPromotion (Square at)
		{
			var parentRes = Parent.SelectPromotion(at);
			Client.UpdateGame(new IntOrMove((int)parentRes)).Wait();
			return Child.SelectPromotion(at);
		}

		public override bool OfferDuel (Duel offer)
		{
			var parentRes = Parent.OfferDuel(offer);
			// The bool is sent as an int; PullController turns it back with ToBool.
			Client.UpdateGame(new IntOrMove(parentRes.ToInt())).Wait();
			return Child.OfferDuel(offer);
		}

		public override Bid GetDuelAttackerBid (Duel duel)
		{
			var parentRes = Parent.GetDuelAttackerBid(duel);
			// Only the bid's stone count is sent; the reading side rebuilds a new Bid from that
			// int.
			Client.UpdateGame(new IntOrMove(parentRes.Stones)).Wait();
			return Child.GetDuelAttackerBid(duel);
		}

		public override Bid GetDuelDefenderBid (Duel duel)
		{
			var parentRes = Parent.GetDuelDefenderBid(duel);
			Client.UpdateGame(new IntOrMove(parentRes.Stones)).Wait();
			return Child.GetDuelDefenderBid(duel);
		}

		public override CallBluffReward GetCallBluffReward ()
		{
			var parentRes = Parent.GetCallBluffReward();
			Client.UpdateGame(new IntOrMove((int)parentRes)).Wait();
			return Child.GetCallBluffReward();
		}
	}
}
