using Chess2.BaseClient;
using Chess2.Networking;
using WeltaVan;

/// <summary>
/// Online matchmaking. While this side screen is open the client waits in the server's queue; a
/// match closes it and starts the online game, and leaving it leaves the queue.
/// </summary>
public class Lobby : GameScreen
{
	Client Client;
	/// <summary>
	/// The queue entry being waited on; null when not queued.
	/// </summary>
	PhotonEventSubscription Queue;

	public Lobby()
	{
		// The "Lobby" card of the side slider shows the search; its only entry is the Back the menu
		// adds.
		SideMenuScreen.Add(this, "Lobby");
		Composition<MenuScreen>().ParentView.gameObject.SetActive(false);
	}

	/// <summary>
	/// Takes the place of the open side screen (the play menu). A null client means no session, so
	/// there is no server to queue on and only the news line says so.
	/// </summary>
	public void Push(Client client)
	{
		if (client == null)
		{
			NewsTicker.Add(new NewsTicker.NewsItem(NewsTicker.NewsType.ERROR, "Not connected to the server"), 0);
			return;
		}
		Client = client;
		GameScreens.MainMenu.OpenSide(this);
	}

	protected override void OnAdded()
	{
		base.OnAdded();
		PhotonEventSubscription queue;
		var match = Client.EnterMatchmakingQueue(out queue);
		Queue = queue;

		// An answer for a queue that was already left is dropped.
		match.OnResponse(made =>
		{
			if (Queue != queue) return;
			Queue = null;
			SoundBanks.MatchFound.Play();
			PopSafe();
			IRequest<Chess2.Game> observeGame;
			new OnlineGame(made, out observeGame, Client);
		});
		match.OnError(error =>
		{
			if (Queue != queue) return;
			Queue = null;
			NewsTicker.Add(new NewsTicker.NewsItem(NewsTicker.NewsType.ERROR, "Could not enter matchmaking"), 0);
			PopSafe();
		});
	}

	protected override void OnRemoved()
	{
		base.OnRemoved();
		if (Queue != null)
		{
			Client.LeaveMatchmakingQueue(Queue);
			Queue = null;
		}
	}
}
