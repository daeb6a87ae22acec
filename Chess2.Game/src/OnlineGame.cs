/*
 * Joins a matchmade online game in stages: it fetches the game info, works out our color, joins,
 * then observes the game. The out request is completed with the observed Game, or with the first
 * error from the info, join or observe steps. After the join is accepted, the army selection
 * screen may be shown; after observing succeeds, the game scene is pushed. GoBack, offered only
 * when the time controls allow disconnecting, sets a flag that stops a pending info response from
 * going on, and it unsubscribes and pops whatever already exists.
 */
using System;
using Chess2;
using Chess2.Networking;
using WeltaVan;
using Chess2.BaseClient;
using UnityEngine;
using Color = Chess2.Color;
using Result = Chess2.Result;

public class OnlineGame
{
	Game Game;
	GameScene GameScene;
	Color OurColor;
	PhotonEventSubscription Subscription;
	bool DoNotGoForward;

	Client Client;

	public OnlineGame(MatchMade match, out IRequest<Game> observeGameRequest, Client client)
	{
		Client = client;

		var infoRequest = Client.GetGameInfo(match.GameID);

		RequestResponse<Game> requestResponseGame = new RequestResponse<Game>();
		observeGameRequest = requestResponseGame;

		infoRequest.OnError((error) =>
		{
			requestResponseGame.ErrorReceived(error);
			// The error goes to whoever awaits the game first, and only then is it rethrown.
			error.Throw();
		});

		infoRequest.OnResponse(gameInfo =>
		{
			// Set by GoBack, so backing out before the info arrives leaves the join unstarted.
			if (DoNotGoForward)
			{
				return;
			}

			// Light only when our account is the light account in the info; every other case is
			// treated as Dark.
			OurColor = Color.Dark;
			if (gameInfo.LightAccount == Client.AccountId)
			{
				OurColor = Color.Light;
			}

			// Null unless disconnecting is allowed; GameScene then shows no menu button, and the
			// context's Cancel stays empty.
			ControllerContext.ContextValue backToMenu = null;
			if (gameInfo.TimeControls.DisconnectOk)
			{
				backToMenu = new ControllerContext.ContextValue{ Text = "Back to menu", What = GoBack };
			}

			IRequest<Game> observeRequest;
			var joinRequest = Client.JoinGame(match.GameID, gameInfo,
				gameObserve =>
				{
					Game = gameObserve;

					requestResponseGame.ResponseReceived(Game);

					GameScene = new GameScene(Game, OurColor, null, null, gameInfo.LightAccount, gameInfo.DarkAccount, gameInfo.TimeControls.Initial,
						resign: () =>
						{
						Client.ResignGame();
						},
						resignSelect: backToMenu,
						client: Client
					);
					// Display is instant while the scene is being set up; after Push, it is
					// switched back on the main thread.
					GameScene.Viewer.Scheduler.Instant = true;
				},
				premature => PrematureFinish(premature),
				game => GameScene.AddGUIController(match.GameID),
				out observeRequest,
				out this.Subscription
			);

			observeRequest.OnError(error =>
			{
				requestResponseGame.ErrorReceived(error);
			});

			joinRequest.OnError((error) =>
			{
				requestResponseGame.ErrorReceived(error);
				error.Throw();
			});

			joinRequest.OnResponse(() =>
			{
				// Army choice is only considered once the join is accepted.
				PushArmyMaybe(infoRequest);
			});

			observeRequest.OnResponse(game =>
			{
				GameScene.Push();
				MainThread.Execute(() =>
				{
					this.GameScene.Viewer.Scheduler.Instant = false;
				});
				GameScreens.GameControlsParent.ContextScreen.UpdateContext(new ControllerContext.ContextValues
				{
					Cancel = backToMenu,
				});
			});
		});
	}

	private void PushArmyMaybe(IRequest<GameInfo> infoRequest)
	{
		infoRequest.OnResponse(gameInfo =>
		{
			// Uses the same rule as our color: matching the light account means the light army is
			// ours, and otherwise the dark army is.
			string theirGuid = gameInfo.LightAccount == Client.AccountId ? gameInfo.DarkArmy : gameInfo.LightArmy;
			string ourGuid = gameInfo.LightAccount == Client.AccountId ? gameInfo.LightArmy : gameInfo.DarkArmy;

			// Selection is offered while either side has no army; if ours is already set,
			// choosing does nothing but the screen still shows our pick.
			if (theirGuid.IsNullOrEmpty() || ourGuid.IsNullOrEmpty())
			{
				Action backToMenu = null;
				if (gameInfo.TimeControls.DisconnectOk)
				{
					backToMenu = GoBack;
				}

				Action<Chess2.Army> onArmySet = selected =>
				{
				};

				// Only when we have no army yet does a pick reach the server.
				if (ourGuid.IsNullOrEmpty())
				{
					onArmySet = selected =>
					{
						Client.SelectArmy(selected);
					};
				}

				// The countdown timer is shown only when disconnecting is not allowed.
				GameScreens.ArmySelectScreen.PushSingle(
					next: onArmySet,
					timer: !gameInfo.TimeControls.DisconnectOk,
					cancel: backToMenu,
					preSelect: ourGuid
				);
			}
		});
	}

	private void GoBack()
	{
		DoNotGoForward = true;

		if (Subscription != null)
		{
			Subscription.UnsubscribeSafe();
		}

		if (GameScreens.GameControlsParent != null)
		{
			GameScreens.GameControlsParent.ContextScreen.Clear();
		}

		if (GameScene != null)
		{
			GameScene.PopSafe();
		}
	}

	/// <summary>
	/// Only announced if army selection was still open; any other reason than DISCONNECT is reported
	/// as a selection timeout.
	/// </summary>
	private void PrematureFinish(Result result)
	{
		var armySelectScreen = GameScreens.ArmySentinel.Find<ArmySelectScreen>();
		if (armySelectScreen != null)
		{
			GameScreens.ArmySentinel.Find<ArmySelectScreen>().Pop();
			// Any reason other than DISCONNECT is reported as a selection timeout.
			string reason = "Players did not choose their armies in time";

			if (result.Reason == Result.Reasons.DISCONNECT)
			{
				reason = "Opponent disconnected";
			}

			var item = new NewsTicker.NewsItem(NewsTicker.NewsType.GAME_MESSAGE, reason);
			// Shown in the ticker at once, for its six seconds.
			NewsTicker.Add(item, 0);
		}
	}
}
