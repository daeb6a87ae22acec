/*
 * Wraps a Peer with typed requests for accounts, the lobby, matchmaking, games, player data and
 * correspondence, and mirrors a joined online game as a local Game. JoinGame subscribes to
 * game-update events and routes each batch through a wrapper that records the last update, then
 * through the closure built by PlayGameClosure, which builds the Game on a start update and feeds
 * later selections to a GameUpdater. Login must complete before a game starts, because the closure
 * compares AccountId with the start update's accounts to pick our color and controller. The game
 * fields below are shared by the constructor's disconnect observer, JoinGame and UpdateGame.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using WeltaVan;
using Chess2.Networking;


namespace Chess2.BaseClient
{
	public class Client : WeltaVan.Client<Peer>
	{
		/// <summary>
		/// Per-game state: the unsubscribe callback in JoinGame clears all of these except
		/// LastGameUpdate, which UpdateGame keeps reading for its count.
		/// </summary>
		private Game CurrentGame;
		private Action<List<GameUpdate>> GameUpdates;
		private PhotonEventSubscription JoinedGame;
		private GameUpdate LastGameUpdate;
		private Color? OurColor;
		private GameInfo CurrentGameInfo;




		public string AccountId { get; protected set; }

		public Client (string platform)
		{
			Peer.Platform = platform;

			// On a DEAD status this feeds a synthetic result update through GameUpdates, as if
			// from the server, but only while a game is joined, the game has no result yet and our
			// color is known; the result is built with the opponent of our color.
			ClientStatusChange.AddObserver ((status) => {
				if (status == ClientStatus.DEAD) {
					// Report a disconnect as a loss where the time controls don't allow disconnects
					if (CurrentGameInfo != null && !CurrentGameInfo.TimeControls.DisconnectOk) {
						var gameAlreadyOver = (CurrentGame != null && CurrentGame.Situation.Matchup.Result != null);
						if (!gameAlreadyOver) {
							if (OurColor != null) {
								var result = new GameUpdate {
									Result = new Result(OurColor.Value.Opponent(), Result.Reasons.DISCONNECT),
									When = DateTime.UtcNow
								};
								GameUpdates(new List<GameUpdate>{result});
							}
						}
					}
				}
			});
		}

		public IRequest<bool> CreateAccount (Credentials creds)
		{
			return Peer.Request<Credentials, bool> (Operations.CreateAccount, creds);
		}

		public IRequest<string> Login (Credentials creds)
		{
			var responder = Peer.Request<Credentials, string> (Operations.Login, creds);
			// AccountId is stored only on a successful response; it stays unchanged if the login
			// fails.
			responder.OnResponse (accountId => AccountId = accountId);
			return responder;
		}

		public IRequest<bool> EnterLobby()
		{
			return Peer.Request<None, bool>(Operations.EnterLobby);
		}

		/// <summary>
		/// The returned request completes with the MatchMade event, not with the bool reply to the
		/// queue request. The subscription goes out through leaveParam so the caller can hand it to
		/// LeaveMatchmakingQueue.
		/// </summary>
		public IRequest<MatchMade> EnterMatchmakingQueue (out PhotonEventSubscription leaveParam)
		{
			var eventResponder = new RequestResponse<MatchMade> ();

			leaveParam = null;
			// The handler needs the subscription before Subscribe returns it, so it captures this
			// separate variable, which is assigned before any event can be handled.
			PhotonEventSubscription subscriptionCopy = null;
			var subscription = subscriptionCopy = Peer.Subscribe<MatchMade> (Events.MATCH_MADE, eventData => {
				subscriptionCopy.Unsubscribe ();
				eventResponder.ResponseReceived (eventData);
			});

			leaveParam = subscription;

			var responder = Peer.Request<None, bool> (Operations.EnterMatchmakingQueue, null, subscription.ID);

			responder.OnResponse (success => {
				if (!success) {
					subscriptionCopy.Unsubscribe ();
					eventResponder.ErrorReceived (new Error {
						ExcType = typeof(ProgrammingException), 
						Message = "Failed to enter matchmaking"
					});
				}
			});

			responder.OnError (error => {
				subscriptionCopy.Unsubscribe ();
				eventResponder.ErrorReceived(error);
			});

			return eventResponder;
		}

		public IRequest<bool> LeaveMatchmakingQueue (PhotonEventSubscription subscription)
		{	
			// The subscription is dropped only on a true reply; on false or on error it stays
			// active.
			var responder = Peer.Request<None, bool> (Operations.LeaveMatchmakingQueue);
			responder.OnResponse (success => {
				if (success) {
					subscription.Unsubscribe ();
				}
			});
			return responder;
		}
	
		public IRequest JoinGame (string gameID, GameInfo info, Action<Game> addObservers, Action<Result> prematureFinish, 
		                          Func<Game, GameController> controller, out IRequest<Game> gameReady, out PhotonEventSubscription subscription)
		{
            // Only one game can be joined at a time; JoinedGame returns to null only through the
            // unsubscribe callback or a failed join request.
            if (JoinedGame != null) {
				throw new LudemeException ("Already subscribed");
			}

			var requestResponse = new RequestResponse<Game> ();
			gameReady = requestResponse;

			CurrentGameInfo = info;
			var eventHandler = PlayGameClosure (info, requestResponse, addObservers, prematureFinish, controller);
			// LastGameUpdate ends as the batch's final element, and once that element carries a
			// Result the game subscription is dropped, which runs the reset below.
			GameUpdates = gameUpdates => {
				foreach (var update in gameUpdates) {
					LastGameUpdate = update;
				}

				eventHandler(gameUpdates);

				if (LastGameUpdate.Result != null) {
					JoinedGame.Unsubscribe ();
				}
			};

			JoinedGame = subscription = Peer.Subscribe (Events.GAME_UPDATED, GameUpdates);

			JoinedGame.OnUnsubscribe (delegate {
				JoinedGame = null;
				OurColor = null;
				CurrentGame = null;
				GameUpdates = null;
				CurrentGameInfo = null;
			});

			// The returned request covers only the join; gameReady completes later, when a batch
			// with a start update has been processed.
			var joinRequest = Peer.Request (Operations.JoinGame, gameID, JoinedGame.ID);
			joinRequest.OnError (error => {
				JoinedGame.Unsubscribe();
				JoinedGame = null;

				requestResponse.ErrorReceived (error);
			});

			return joinRequest;
		}

		/// <summary>
		/// The game and its updater are captured across calls, so a start update in one batch
		/// serves the selections in every later batch.
		/// </summary>
		private Action<List<GameUpdate>> PlayGameClosure (GameInfo gameInfo, IResponse<Game> gameReady, Action<Game> addObservers, 
		                                                  Action<Result> prematureFinish, Func<Game, GameController> controller)
		{
			Game game = null;
			GameUpdater gameUpdater = null;

			return updates => {
				GameStart start = null;
				var lastIndex = updates.LastIndex ();

				foreach (var indexElement in updates.Enumerate ()) {
					var update = indexElement.Element;

					if (update.Start != null) {
						start = update.Start;
						var lightPlayer = new Player {Army = start.LightArmy, Clock = new DumberClock()};
						var darkPlayer = new Player {Army = start.DarkArmy, Clock = new DumberClock()};
						var matchup = new Matchup (lightPlayer, darkPlayer);
						game = new Game (matchup, start.Rules);
						CurrentGame = game;

						if (AccountId == update.Start.LightAccount) {
							OurColor = Color.Light;
						} else if (AccountId == update.Start.DarkAccount) {
							OurColor = Color.Dark;
						} else {
							OurColor = null;
						}

						// The updater starts with no parent controllers, so both colors read from
						// the update queue until a controller is attached after the batch.
						gameUpdater = new GameUpdater (game, null, null, this);
						addObservers (game);
					} else {
						if (game != null) {
							// Checks run only on the batch's final update; for a batch of start,
							// selection, selection, lastIndex is 2, so the first selection runs
							// with checks off and the second with checks on.
							game.Situation.EnableChecks = indexElement.Index == lastIndex;
						}

						if (update.Selection != null) {
							gameUpdater.Update(update);

							// The game is stepped by hand only within the batch that created it.
							if (start != null) {
								game.Step(null);
							}	
						} else if (update.Result != null) {
							if (game != null) {
								// A game already ended locally has stopped its own clock.
								var toAct = game.Situation.Matchup.Result == null ? game.Situation.ToAct() : null;
								game.Situation.Matchup.Result = update.Result;
								var toMove = toAct == null ? null : game.Situation.Matchup.Team(toAct.Value).Clock;
								if (toMove != null && toMove.IsRunning()) {
									toMove.Stop(null);
								}

								game.View.OnGameUpdated();
							}

							prematureFinish(update.Result);
						}
					}

					// Every update, the start included, resets both clocks to the times the server
					// reported at its When.
					if (game != null) {
						var light = (DumberClock)game.Situation.Matchup.Light.Clock;
						var dark = (DumberClock)game.Situation.Matchup.Dark.Clock;

						light.Update(update.LightTime, update.When);
						dark.Update(update.DarkTime, update.When);
					}
				}

				// Our color gets a PushController built from the caller's controller; the other
				// color keeps reading server updates. An AccountId matching neither side throws
				// before gameReady fires.
				if (start != null) {
					if (start.DarkAccount == AccountId) {
						gameUpdater.SetDarkController(controller(game));
					} else if (start.LightAccount == AccountId) {
						gameUpdater.SetLightController(controller(game));
					} else {
						throw new ProgrammingException (
							"\n" +
							"Why?\n" +
							AccountId + " '\n" +
							start.LightAccount + " '\n" +
							start.DarkAccount + " '");
					}

					gameReady.ResponseReceived(game);
				}
			};
		}
		
		private class DumberClock : DummyClock
		{
			/// <summary>
			/// IsRunning depends only on the start and stop calls; Update never changes it.
			/// </summary>
			bool StartedBool;
			public override void Update (TimeSpan remaining, DateTime when)
			{
				base.Update(remaining, when);
				Started = when;
			}

			protected override void _Start (DateTime moveTime, Undo undo)
			{
				StartedBool = true;
			}

			protected override void _Stop (DateTime moveTime, Undo undo)
			{
				StartedBool = false;
			}

			public override bool IsRunning ()
			{
				return StartedBool;
			}
		}


		public IRequest<bool> UpdateGame (IntOrMove decision)
		{
			// The count is one past the last update received, so after an update with count 7 this
			// sends 8.
			return Peer.Request<GameUpdate, bool> (Operations.UpdateGame, new GameUpdate { Selection = decision, UpdateCount = LastGameUpdate.UpdateCount + 1 } );
		}

		public IRequest<bool> ResignGame ()
		{
			// A resignation carries a result with no color and no update count.
			return Peer.Request<GameUpdate, bool> (Operations.UpdateGame, new GameUpdate { Result = new Result (null, Result.Reasons.RESIGNATION) } );
		}

		public IRequest<bool> SelectArmy (Army army)
		{
			return Peer.Request<Army, bool> (Operations.SelectArmy, army);
		}

		public IRequest<PlayerData> GetPlayerData (string accountID, Action<PlayerData> eventHandler = null)
		{
			// When a handler is given, it receives both the first reply and every later
			// player-update event; the subscription itself is not handed back.
			long? eventID = null;
			if (eventHandler != null) {
				var subscription = Peer.Subscribe (Events.PLAYER_UPDATED, eventHandler);
				eventID = subscription.ID;
			}

			var result = Peer.Request<string, PlayerData> (Operations.GetPlayerData, accountID, eventID);
			if (eventHandler != null) {

				result.OnResponse(playerData => {
					eventHandler(playerData);
				});
			}

			return result;
		}

		public IRequest<GameInfo> GetGameInfo (string gameId)
		{
			return Peer.Request<string, GameInfo> (Operations.GetGameInfo, gameId);
		}

		public IRequest<List<UserListItem>> ListUsers (string search)
		{
			return Peer.Request<string, List<UserListItem>> (Operations.ListUsers, search);
		}

		public IRequest<int> RecordPurchase (List<OuyaReceipt> purchases)
		{
			return Peer.Request<List<OuyaReceipt>, int> (Operations.RecordPurchase, purchases);
		}

		public IRequest<bool> CorrespondenceSubscribe (Action<CorrespondenceUpdate> eventHandler)
		{
			// The subscription is made first so its ID can be sent with the request; it is dropped
			// if the request fails or the reply is false.
			var subscription = Peer.Subscribe (Events.CORRESPONDENCE_UPDATED, eventHandler);
			var result = Peer.Request<string, bool> (Operations.CorrespondenceSubscribe, null, subscription.ID);

			result.OnError(error => {
				subscription.Unsubscribe();
			});

			result.OnResponse(response => {
				if (!response) {
					subscription.Unsubscribe();
				}
			});

			return result;
		}

		public IRequest<bool> CorrespondenceCreate (string accountId = null)
		{
			return Peer.Request<string, bool> (Operations.CorrespondenceCreate, accountId);
		}
	}
}
