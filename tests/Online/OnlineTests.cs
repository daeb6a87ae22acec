using System;
using System.Linq;
using System.Threading;
using Chess2;
using Chess2.AI;
using Chess2.BaseClient;
using Chess2.Networking;
using UnityEngine;
using WeltaVan;
using Xunit;
using Player = Tests.Net.Player;
using Result = Chess2.Result;

namespace Tests.GameScripts
{
    /// <summary>
    /// The online jobs of issue 8, played by the running game (GameRun) against a second program on
    /// the same server stand-in: a client of the game's own class, pumped on its own thread. Named
    /// to run right after the menu tests, as the game's client is lost for good once it goes
    /// unserviced for the client's RetryTime (20 s).
    /// </summary>
    public class OnlineTests
    {
        /// <summary>Runs frames until the condition holds, for at most ten seconds.</summary>
        static void Until(Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < end) { Engine.Frame(); Thread.Sleep(1); }
            Assert.True(condition());
        }

        static string Text(string name) => Engine.All<TextMeshX>().FirstOrDefault(t => t.name == name)?.Text;

        /// <summary>
        /// The game's session, once it has one, with the main menu on top; other programs connect
        /// to the same server.
        /// </summary>
        static Client Session()
        {
            GameRun.MainMenu();
            if (!(GameRun.Active is MainMenu)) GameRun.Click("SideSlide/MagestiesCourtBG");
            Environment.SetEnvironmentVariable("CHESS2_SERVER", "127.0.0.1:" + GameRun.Server.Port);
            Client client = null;
            var subscription = ServerConnector.HasSession.AddObserver(c => client = c);
            Until(() => client != null && client.AccountId != null);
            subscription.Unsubscribe();
            Settle(client);
            return client;
        }

        /// <summary>
        /// Runs frames until the server answers the client, and so every request before it and every
        /// event sent before it has reached the screens, which rebuild their entries on each.
        /// </summary>
        static void Settle(Client client)
        {
            var answered = false;
            client.EnterLobby().OnResponse(ok => answered = true);
            Until(() => answered);
        }

        /// <summary>Plays its first move, then thinks for ever.</summary>
        class OneMove : RandomGameController
        {
            int Moves;
            public OneMove(Game game) : base(game) {}
            public override Move SelectMove()
            {
                if (Moves++ > 0) Thread.Sleep(Timeout.Infinite);
                return base.SelectMove();
            }
        }

        /// <summary>
        /// The opponent queues first, so it is light; then open brings the game to the lobby. The
        /// game picks its army by Return while its army timer runs. Gives the opponent's game once
        /// it has made its first move and the game asks for its own.
        /// </summary>
        static Game Play(Player opponent, Action open)
        {
            PhotonEventSubscription queue;
            var match = opponent.Client.EnterMatchmakingQueue(out queue);
            opponent.Client.EnterLobby().Wait();
            open();
            Until(() => GameScreens.ArmySentinel.Active() is ArmySelectScreen);
            var ready = opponent.Join(match.Wait(), game => new OneMove(game));
            Assert.Matches("00:3[0-5]", Text("TimeRemaining"));
            GameRun.Press(KeyCode.Return);
            Game theirs = null;
            ready.OnResponse(game => theirs = game);
            Until(() => theirs != null);
            new Thread(() => theirs.Finish()) { IsBackground = true }.Start();
            Until(() => GameRun.Active.GetType().Name == "MoveSelectionView");
            return theirs;
        }

        /// <summary>The opponent resigns; gives the win screen's texts and leaves it.</summary>
        static (string, string) Resign(Player opponent)
        {
            Assert.True(opponent.Client.ResignGame().Wait());
            Until(() => GameRun.Active is WinScreen);
            var texts = (WinScreen.WinnerText.Text, WinScreen.ReasonText.Text);
            GameRun.Press(KeyCode.Return);
            return texts;
        }

        /// <summary>The game shows a piece on each square where that game has one, and on no other.</summary>
        static bool ShowsBoardOf(Game game)
        {
            var pieces = GameScreens.GameScene.Viewer.BoardView.gameObject.transform.Children().ToList();
            return Board.All().All(at => (game.Situation.Position.GetPiece(at) != null)
                == pieces.Any(p => (p.localPosition - BoardView.MoveTo(p.localPosition, at)).magnitude < 0.1f));
        }

        [Fact]
        public void Job1_SessionAtStartWithThePlayersDataAndOnlineWaitsForIt()
        {
            var ours = Session();
            PlayerData data = null;
            ServerConnector.PlayerDataReceived.AddObserver(d => data = d);
            Until(() => data != null);
            var name = Platforms.PC.Steam.User.PersonaName;
            Assert.Equal(name, data.Username);
            using (var other = new Player().LoggedIn())
                Assert.Equal(ours.AccountId, other.Client.ListUsers(name).Wait().Single(u => u.DisplayName == name).Id);

            // Until a session comes (and once the connection is lost for good) Online only says so.
            ServerConnector.HasSession.Notify(null);
            GameRun.Click("Play");
            GameRun.Click("Online");
            Engine.Frame();
            var (active, news) = (GameRun.Active, Text("NewsTicker"));
            ServerConnector.HasSession.Notify(ours);
            Assert.IsType<PlayMenu>(active);
            Assert.Equal("Not connected to the server", news);
        }

        [Fact]
        public void Job2_OnlineGameFromTheLobbyShowsEachMoveInBothAndResignationEndsIt()
        {
            Session();
            using (var opponent = new Player().LoggedIn())
            {
                var theirs = Play(opponent, () => { GameRun.Click("Play"); GameRun.Click("Online"); });
                Until(() => ShowsBoardOf(theirs));
                var file = Enumerable.Range(0, 8).First(x => theirs.Situation.Position.GetPiece(new Square(x, 5)) == null);
                GameRun.Click(new Square(file, 6).Notation());
                GameRun.Click(new Square(file, 5).Notation());
                Until(() => theirs.Situation.Position.GetPiece(new Square(file, 5)) != null);
                Assert.Equal(("Dark Wins", "Resignation"), Resign(opponent));
                Assert.Equal(Result.Reasons.RESIGNATION, opponent.Finished.Reason);
            }
        }

        [Fact]
        public void Job3_ChallengeAFriendByTypedNameWhoSeesTheGameAndPlaysTheirTurn()
        {
            var ours = Session();
            using (var friend = new Player().LoggedIn())
            {
                CorrespondenceUpdate seen = null;
                Assert.True(friend.Client.CorrespondenceSubscribe(update => seen = update).Wait());
                GameRun.Click("Play");
                GameRun.Click("Correspondence");
                GameRun.Click("Challenge");
                Input.Type(friend.Name);
                Until(() => Engine.All<TextMeshX>().Where(t => t.name.StartsWith("Player")).Select(t => t.Text).SequenceEqual(new[] { friend.Name }));
                Settle(ours);
                GameRun.Click("Player0");
                Until(() => seen != null && seen.YourTurn.Count == 1);
                var id = seen.YourTurn[0];
                friend.Join(new MatchMade { GameID = id }, game => new RandomGameController(game));
                Until(() => seen.OpponentTurn.SequenceEqual(new[] { id }));

                GameRun.Click("Play");
                GameRun.Click("Correspondence");
                Until(() => Text("Game0") == friend.Name + " - Your turn");
                Settle(ours);
                Assert.Equal("1", GameScreens.MainMenu.PlayNotifications.Parent.Child("Text").GetComponent<TextMeshX>().Text);
                // Their army is not told before the start, so the game still offers ours; light moves first.
                GameRun.Click("Game0");
                Until(() => GameScreens.ArmySentinel.Active() is ArmySelectScreen);
                GameRun.Press(KeyCode.Return);
                Until(() => GameRun.Active.GetType().Name == "MoveSelectionView");
                GameRun.Click("MenuButton/WeltaVan.Button");
            }
        }

        [Fact]
        public void Job4_EachPlayersViewShowsTheirRankingFromTheServer()
        {
            var ours = Session();
            using (var opponent = new Player().LoggedIn())
            {
                Play(opponent, () => GameScreens.Lobby.Push(ours));
                foreach (var (side, id) in new[] { ("Bottom", ours.AccountId), ("Top", opponent.Client.AccountId) })
                {
                    var data = opponent.Client.GetPlayerData(id).Wait();
                    Func<string, string> label = text => GameObject.Find("PlayerViews.psd/" + side + "/Elements/" + text + "/Label").GetComponent<TextMeshX>().Text;
                    Until(() => (label("text_playername"), label("text_ELO")) == (data.Username, data.Rank.Score.ToString()));
                }
                Resign(opponent);
            }
        }

        [Fact]
        public void Job5_RankAchievementsUpToThePlayersTitleAreUnlocked()
        {
            var ours = Session();
            PlayerData data = null;
            ServerConnector.PlayerDataReceived.AddObserver(d => data = d);
            using (var opponent = new Player().LoggedIn())
            {
                Play(opponent, () => GameScreens.Lobby.Push(ours));
                Resign(opponent);
            }
            Until(() => data.Rank.Level > 1);
            var title = (int)data.Rank.Title();
            Assert.All(Enumerable.Range(0, 14), i => Assert.Equal(i <= title, Platforms.PC.Steam.UserAchievements.IsUnlocked("ACH_" + (Ranking.Category)i + "_RANK")));
        }

        /// <summary>
        /// The game plays on a client of its own here, so that losing it leaves the session of the
        /// other tests.
        /// </summary>
        [Fact]
        public void Job6_ALostConnectionInALiveGameIsALoss()
        {
            Session();
            var ours = new Client("Steam");
            var pump = new GameObject("Pump");
            pump.DoForever(ours.Service);
            var credentials = new Credentials { Username = "lost" + Guid.NewGuid().ToString("N"), Password = "secret" };
            ours.CreateAccount(credentials);
            ours.Login(credentials);
            Until(() => ours.AccountId != null);
            using (var opponent = new Player().LoggedIn())
            {
                Play(opponent, () => GameScreens.Lobby.Push(ours));
                ours.Disconnect();
                Until(() => GameRun.Active is WinScreen);
                Assert.Equal(("Light Wins", "Forfeit"), (WinScreen.WinnerText.Text, WinScreen.ReasonText.Text));
            }
            GameRun.Press(KeyCode.Return);
            UnityEngine.Object.Destroy(pump);
        }
    }
}
