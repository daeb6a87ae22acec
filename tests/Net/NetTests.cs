using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Chess2;
using Chess2.AI;
using Chess2.BaseClient;
using Chess2.Networking;
using Chess2.StandIn;
using WeltaVan;
using Xunit;
using Result = Chess2.Result;

namespace Tests.Net
{
    /// <summary>
    /// One game-server stand-in on a free loopback port; Globals.ServerAddress points at it.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public readonly GameServer Server = new GameServer(0);

        public ServerFixture()
        {
            // Clients made later in this class connect to this address; ConnectGivesASession
            // changes it for a while and puts it back.
            Environment.SetEnvironmentVariable("CHESS2_SERVER", "127.0.0.1:" + Server.Port);
        }

        public void Dispose()
        {
            // xUnit disposes a class fixture once, after all tests of the class, so the server is
            // stopped once.
            Server.Stop();
        }
    }

    /// <summary>
    /// A real client whose Service is pumped by its own thread, as the game's main loop does.
    /// </summary>
    class Player : IDisposable
    {
        static int Count;
        /// <summary>
        /// The counter and the random suffix give each player a name of its own, so a new account
        /// can be created for each one.
        /// </summary>
        public readonly string Name = "player" + Interlocked.Increment(ref Count) + "-" + Guid.NewGuid().ToString("N").Substring(0, 6);
        public readonly Client Client = new Client("test");
        /// <summary>
        /// Filled on the pump thread and read by tests, so access is locked.
        /// </summary>
        public readonly List<Exception> Faults = new List<Exception>();
        /// <summary>
        /// Set by Join from the game info: Light when the game names this account as the light one.
        /// </summary>
        public Color Color;
        /// <summary>
        /// Set by the result callback on the pump thread when the game ends; tests poll it with
        /// Until.
        /// </summary>
        public Result Finished;
        /// <summary>
        /// Volatile so that the pump loop sees the write made by Dispose.
        /// </summary>
        volatile bool Stopped;

        public Player()
        {
            // Calls Service about once a millisecond until Dispose. An exception is recorded and
            // the loop goes on, so one failed call does not stop the handling of later replies.
            new Thread(() => {
                while (!Stopped) {
                    try { Client.Service(); } catch (Exception e) { lock (Faults) Faults.Add(e); }
                    Thread.Sleep(1);
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Creates the account and then logs in, waiting for each; it returns this so that making
        /// and logging in a player fit in one using statement.
        /// </summary>
        public Player LoggedIn()
        {
            var credentials = new Credentials { Username = Name, Password = "secret" };
            Client.CreateAccount(credentials).Wait();
            Client.Login(credentials).Wait();
            return this;
        }

        /// <summary>
        /// Joins a match the way OnlineGame does and picks an army; Game is set once both have.
        /// </summary>
        public IRequest<Game> Join(MatchMade match, Func<Game, GameController> controller)
        {
            var info = Client.GetGameInfo(match.GameID).Wait();
            Color = info.LightAccount == Client.AccountId ? Color.Light : Color.Dark;
            IRequest<Game> ready;
            PhotonEventSubscription subscription;
            // Game updates are ignored and the result callback stores Finished; the request in
            // ready completes once the game is built, which needs both sides to have picked an
            // army.
            Client.JoinGame(match.GameID, info, game => {}, result => Finished = result, controller, out ready, out subscription).Wait();
            // Both players always pick the Classic army.
            Assert.True(Client.SelectArmy(new Classic()).Wait());
            return ready;
        }

        public void Dispose()
        {
            // Stops the pump loop first, so no Service pass runs after this one finishes and the
            // client is disconnected.
            Stopped = true;
            Client.Disconnect();
        }
    }

    public class NetTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture Fixture;

        public NetTests(ServerFixture fixture)
        {
            Fixture = fixture;
        }

        static void Until(Func<bool> condition, int seconds = 10)
        {
            // Polls every 5 ms for up to the given seconds (10 by default), then asserts once
            // more, so a condition that never holds fails instead of hanging.
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed.TotalSeconds < seconds) Thread.Sleep(5);
            Assert.True(condition());
        }

        /// <summary>
        /// Both queue, get MatchMade, join and select armies; returns when both games are built.
        /// </summary>
        static Game[] Match(Player a, Player b, Func<Game, GameController> controller)
        {
            PhotonEventSubscription leaveA, leaveB;
            // Both players queue before either waits, so the server can pair them with each other.
            var matchA = a.Client.EnterMatchmakingQueue(out leaveA);
            var matchB = b.Client.EnterMatchmakingQueue(out leaveB);
            MatchMade madeA = matchA.Wait(), madeB = matchB.Wait();
            // Both must get the same game, with B as A's opponent.
            Assert.Equal(madeA.GameID, madeB.GameID);
            Assert.Equal(b.Client.AccountId, madeA.OpponentId);
            var readyA = a.Join(madeA, controller);
            var readyB = b.Join(madeB, controller);
            // Both ready requests are awaited after both have joined; A's Game is first in the
            // array.
            return new[] { readyA.Wait(), readyB.Wait() };
        }

        [Fact]
        public void ConnectGivesASession()
        {
            using (var player = new Player()) {
                var status = ClientStatus.NONE;
                player.Client.ClientStatusChange.AddObserver(value => status = value);
                // A Player connects on its first Service pass; by the time the Session exists, the
                // status observer must have seen CONNECTED.
                Until(() => player.Client.Session != null);
                Assert.Equal(ClientStatus.CONNECTED, status);
            }
            // Binding port 0 and stopping the listener gives a loopback port on which nothing
            // listens, so the next connection fails.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var unused = "127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("CHESS2_SERVER", unused);
            try {
                // The code's own RetryTime (20 s) decides when an unanswered connection is lost.
                using (var player = new Player()) {
                    var lost = false;
                    player.Client.Disconnected.AddObserver(() => lost = true);
                    // EnterLobby against the unreachable address ends in ProgrammerException; by
                    // then Disconnected has fired and there is no session.
                    Assert.Throws<ProgrammerException>(() => player.Client.EnterLobby().Wait());
                    Assert.True(lost);
                    Assert.Null(player.Client.Session);
                }
            } finally {
                // Restored in finally so that later tests reach the fixture's server even when an
                // assertion above fails.
                Environment.SetEnvironmentVariable("CHESS2_SERVER", "127.0.0.1:" + Fixture.Server.Port);
            }
        }

        [Fact]
        public void AccountsCreateOnceAndLogIn()
        {
            using (var player = new Player()) {
                var credentials = new Credentials { Username = player.Name, Password = "secret" };
                Assert.True(player.Client.CreateAccount(credentials).Wait());
                // A second account with the same name is refused with AccountAlreadyExists.
                Assert.Throws<AccountAlreadyExists>(() => player.Client.CreateAccount(credentials).Wait());
                // A wrong password fails and leaves the client without an AccountId.
                Assert.Throws<InvalidRequestException>(() => player.Client.Login(new Credentials { Username = player.Name, Password = "wrong" }).Wait());
                Assert.Null(player.Client.AccountId);
                // The right password returns the id, which the client also keeps as AccountId.
                var id = player.Client.Login(credentials).Wait();
                Assert.NotNull(id);
                Assert.Equal(id, player.Client.AccountId);
            }
        }

        /// <summary>
        /// A whole random game through GameUpdater; a resignation after it ended locally reaches
        /// both clients without faulting their Service threads.
        /// </summary>
        [Fact]
        public void MatchmakingAndAWholeOnlineGame()
        {
            using (Player a = new Player().LoggedIn(), b = new Player().LoggedIn()) {
                var games = Match(a, b, game => new RandomGameController(game));
                // Each side's game is finished on its own thread, with RandomGameController
                // picking the moves; both threads must end within 90 seconds.
                var threads = games.Select(game => new Thread(() => game.Finish()) { IsBackground = true }).ToList();
                threads.ForEach(t => t.Start());
                Assert.True(threads.All(t => t.Join(TimeSpan.FromSeconds(90))));
                Result resultA = games[0].Situation.Matchup.Result, resultB = games[1].Situation.Matchup.Result;
                // Both clients must agree on how the game ended and who won.
                Assert.Equal(resultA.Reason, resultB.Reason);
                Assert.Equal(resultA.Winner, resultB.Winner);

                // The resignation comes after the game has already ended locally, yet it must
                // reach both clients and set Finished.
                Assert.True(a.Client.ResignGame().Wait());
                Until(() => a.Finished != null && b.Finished != null);
                Assert.Equal(Result.Reasons.RESIGNATION, b.Finished.Reason);
                // RESIGNATION counts as a FORFEIT reason type.
                Assert.Equal(Result.ReasonTypes.FORFEIT, b.Finished.Reason.ReasonType());
                // No exception may have been thrown on either pump thread during the game or the
                // resignation.
                Assert.Empty(a.Faults.Concat(b.Faults));
            }
        }

        [Fact]
        public void CorrespondenceGameSeenByBoth()
        {
            using (Player a = new Player().LoggedIn(), b = new Player().LoggedIn()) {
                CorrespondenceUpdate seenA = null, seenB = null;
                // Both subscribe before the game is created, so that each receives the update
                // about it.
                Assert.True(a.Client.CorrespondenceSubscribe(update => seenA = update).Wait());
                Assert.True(b.Client.CorrespondenceSubscribe(update => seenB = update).Wait());
                Assert.True(a.Client.CorrespondenceCreate(b.Client.AccountId).Wait());
                // Each update must list exactly one game under YourTurn, and the two lists must be
                // equal.
                Until(() => seenA != null && seenA.YourTurn.Count == 1 && seenB != null && seenB.YourTurn.Count == 1);
                Assert.Equal(seenA.YourTurn, seenB.YourTurn);
                var info = a.Client.GetGameInfo(seenA.YourTurn[0]).Wait();
                // A correspondence game allows disconnecting in its time controls.
                Assert.True(info.TimeControls.DisconnectOk);
            }
        }

        [Fact]
        public void PlayerDataRankingAndUsers()
        {
            using (Player a = new Player().LoggedIn(), b = new Player().LoggedIn()) {
                var seen = new List<PlayerData>();
                // The observer runs on the pump thread, so updates are added under a lock.
                var data = a.Client.GetPlayerData(a.Client.AccountId, update => { lock (seen) seen.Add(update); }).Wait();
                Assert.Equal(a.Name, data.Username);
                Assert.Contains(a.Client.ListUsers(b.Name).Wait(), user => user.Id == b.Client.AccountId);

                Match(a, b, game => new RandomGameController(game));
                // B resigns the new game, so the winner must be A's color.
                Assert.True(b.Client.ResignGame().Wait());
                Until(() => a.Finished != null && b.Finished != null);
                Assert.Equal(a.Color, b.Finished.Winner);
                // Waits for A's second data update; after the win A's Elo is above 1200, while
                // B's, fetched again, is below it.
                Until(() => { lock (seen) return seen.Count == 2; });
                Assert.True(seen[1].Rank.Elo > 1200);
                Assert.True(b.Client.GetPlayerData(b.Client.AccountId).Wait().Rank.Elo < 1200);
            }
        }

        [Fact]
        public void SessionSurvivesADroppedConnection()
        {
            using (var player = new Player().LoggedIn()) {
                var session = player.Client.Session;
                var seen = 0;
                // The observer counts data updates; after the recorded purchase there are two in
                // all, which Until waits for.
                player.Client.GetPlayerData(player.Client.AccountId, data => Interlocked.Increment(ref seen)).Wait();
                player.Client.RecordPurchase(new List<OuyaReceipt> { new OuyaReceipt { Uuid = "r1", ProductID = "SmallCrowns" } }).Wait();
                Until(() => seen == 2);
                // Drops every open connection on the server side; the client must recover by
                // itself.
                Fixture.Server.DropConnections();
                // The login is kept, and the last events resent on recovery are not seen twice.
                var receipts = new List<OuyaReceipt> { new OuyaReceipt { Uuid = "r2", ProductID = "SmallCrowns" } };
                // A request after the drop still succeeds, with 240 as its result.
                Assert.Equal(240, player.Client.RecordPurchase(receipts).Wait());
                // Exactly one more update arrives, and the client keeps the same Session object as
                // before the drop.
                Assert.Equal(3, seen);
                Assert.Same(session, player.Client.Session);
            }
        }
    }
}
