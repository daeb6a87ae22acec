/*
 * Drives one Game from two sources of decisions. Both colors start on a shared PullController that
 * reads from a queue of server updates filled through Update. SetLightController and
 * SetDarkController swap one color for a PushController that asks the given controller, sends its
 * choice through the Client and then reads the result back from the same queue.
 */
using Chess2.Networking;
using WeltaVan;

namespace Chess2.BaseClient
{
	/*
	 * Normalize Game playing between pass-and-plays and networked situations
	 */
	public class GameUpdater
	{
		private Game Game;

		// The child to the PushController
		private PullController PullController;

		private ColorGameController AssembledController;

		private Client Client;

		public GameUpdater (Game game, GameController lightParent, GameController darkParent, Client client)
		{
			Game = game;
			Client = client;

			PullController = new PullController(game);
			AssembledController = new ColorGameController (game, PullController, PullController);

			if (lightParent != null) {
				SetLightController(lightParent);
			}

			if (darkParent != null) {
				SetDarkController(darkParent);
			}
			
			// The game starts in the constructor, so a controller set later replaces a color's
			// controller on a game that is already running.
			game.Start(AssembledController);
		}

		public void SetLightController (GameController controller)
		{
			AssembledController.Light = new PushController(Game, controller, PullController, Client);
		}

		public void SetDarkController (GameController controller)
		{
			AssembledController.Dark = new PushController(Game, controller, PullController, Client);
		}

		public void Update(GameUpdate update)
		{
			PullController.Updates.Push(update);
		}
	}
}
