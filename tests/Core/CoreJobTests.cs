/*
 * Runs whole games and engine services under xUnit. NewGame builds a game from two army indexes (0
 * to 5) with history recorded, and Randoms, RandomGame and State let tests play random games and
 * compare them by a fingerprint string. Where random or searched play may not produce the event a
 * test checks for, the test loops a bounded number of times. The last five tests each check one
 * service alone: Fischer clocks, Elo, a scheduler and wait loop, binary serialization and text
 * formatting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Chess2;
using Chess2.AI;
using WeltaVan;
using Xunit;

namespace Tests.Core
{
    public class CoreJobTests
    {
        /// <summary>
        /// These are the six army indexes, 0 through 5. Each Theory here runs once per index, and
        /// CoreRuleTests reuses this list.
        /// </summary>
        public static TheoryData<int> Armies => new TheoryData<int> { 0, 1, 2, 3, 4, 5 };

        /// <summary>
        /// History is added before the game starts, and the duel, bid and promotion checks and the
        /// replays below read game.History from games made here.
        /// </summary>
        static Game NewGame(int light, int dark)
        {
            var game = new Game(new Matchup(new Player { Army = Army.Deserialize(light) }, new Player { Army = Army.Deserialize(dark) }), RulesVersion.Latest);
            game.AddHistory();
            return game;
        }

        static GameController Randoms(Game game) =>
            new ColorGameController(game, new RandomGameController(game), new RandomGameController(game));

        static Game RandomGame(int light, int dark)
        {
            var game = NewGame(light, dark);
            game.Start(Randoms(game));
            game.Finish();
            return game;
        }

        /// <summary>
        /// This fingerprint compares two games. It joins the FEN, Light's and Dark's stone counts
        /// with no separator between them (3 and 2 give "32"), the next input type and the result
        /// string, which adds nothing while there is no result.
        /// </summary>
        static string State(Game game) =>
            game.Situation.FEN() + " " + game.Situation.Matchup.Light.Stones.Count + game.Situation.Matchup.Dark.Stones.Count
            + game.Situation.WillAskForInputType() + game.Situation.Matchup.Result?.String;

        [Theory, MemberData(nameof(Armies))]
        public void Job1_RandomControllersFinishAGameWithDuelsAndStones(int army)
        {
            // The loop stops after ten games, or as soon as both a duel offer and a stone change
            // have been seen.
            bool duel = false, stones = false;
            for (var i = 0; i < 10 && !(duel && stones); i++)
            {
                var game = NewGame(army, (army + 1) % 6);
                foreach (var p in game.Situation.Matchup.Players())
                {
                    p.Stones.OnGained = _ => stones = true;
                    p.Stones.OnDestroyed = _ => stones = true;
                }
                game.Start(Randoms(game));
                game.Finish();
                Assert.NotNull(game.Situation.Matchup.Result);
                Assert.Equal(InputType.None, game.Situation.WillAskForInputType());
                // A true entry among the recorded duel offers counts as a duel.
                duel |= game.History.DuelOffers.Contains(true);
            }
            Assert.True(duel && stones);
        }

        /// <summary>
        /// Puts every question to the Monte Carlo controller, checks its answer and time, and plays
        /// the scripted answer while any is left; after that Light follows it and Dark plays at random.
        /// </summary>
        class MonteCarloProbe : GameController
        {
            /// <summary>
            /// Ai answers every checked question, even when a script entry is played instead.
            /// Random answers Dark once the script is used up.
            /// </summary>
            readonly GameController Ai, Random;
            readonly Queue<string> Script;
            readonly TimeSpan Limit;
            /// <summary>
            /// This holds each input kind put to Ai, once each, and Job2 expects all six overridden
            /// kinds.
            /// </summary>
            public readonly HashSet<InputType> Asked = new HashSet<InputType>();

            public MonteCarloProbe(Game game, TimeSpan time, params string[] script) : base(game)
            {
                Ai = new MonteCarloGameController(game, 2, time);
                Random = new RandomGameController(game);
                Script = new Queue<string>(script);
                // Each answer is allowed the search time plus two seconds, so 30 ms gives 2.03 s.
                Limit = time + TimeSpan.FromSeconds(2);
            }

            /// <summary>
            /// All six inputs share this path. With the script empty and Dark to act, Random
            /// answers unchecked. Otherwise Ai's answer is timed against Limit and checked with
            /// legal, and the pending kind is recorded. While entries remain, the next script entry
            /// replaces Ai's answer.
            /// </summary>
            T Ask<T>(Func<GameController, T> ask, Func<T, bool> legal, Func<string, T> scripted)
            {
                if (Script.Count == 0 && Game.Situation.ToAct() == Color.Dark) return ask(Random);
                var watch = Stopwatch.StartNew();
                var answer = ask(Ai);
                Assert.True(watch.Elapsed < Limit, $"took {watch.Elapsed}");
                Assert.True(legal(answer), $"{answer} for {Game.Situation.WillAskForInputType()}");
                Asked.Add(Game.Situation.WillAskForInputType());
                return Script.Count > 0 ? scripted(Script.Dequeue()) : answer;
            }

            /// <summary>
            /// A bid is legal from zero up to the duel's maximum for the bidding player.
            /// </summary>
            bool Bid(Bid bid, Duel duel, Player player) => bid.Stones >= 0 && bid.Stones <= duel.MaximumBid(player);

            /// <summary>
            /// Moves are matched by notation, and a script entry naming no legal move makes First
            /// throw.
            /// </summary>
            public override Move SelectMove() => Ask(c => c.SelectMove(),
                m => LegalMoveGenerator.SelectMove(Game).Any(l => l.Notation() == m.Notation()),
                s => LegalMoveGenerator.SelectMove(Game).First(l => l.Notation() == s));
            public override PromotionRank SelectPromotion(Square at) => Ask(c => c.SelectPromotion(at),
                p => LegalMoveGenerator.SelectPromotion(Game, at).Contains(p), s => (PromotionRank)int.Parse(s));
            /// <summary>
            /// Either answer is legal, and a script entry of "1" offers the duel.
            /// </summary>
            public override bool OfferDuel(Duel offer) => Ask(c => c.OfferDuel(offer), _ => true, s => s == "1");
            public override Bid GetDuelAttackerBid(Duel duel) => Ask(c => c.GetDuelAttackerBid(duel),
                b => Bid(b, duel, Game.Situation.Round.Attacker), s => new Bid(int.Parse(s)));
            public override Bid GetDuelDefenderBid(Duel duel) => Ask(c => c.GetDuelDefenderBid(duel),
                b => Bid(b, duel, Game.Situation.Round.Defender), s => new Bid(int.Parse(s)));
            public override CallBluffReward GetCallBluffReward() => Ask(c => c.GetCallBluffReward(),
                r => Enum.IsDefined(r), s => (CallBluffReward)int.Parse(s));
        }

        [Fact]
        public void Job2_MonteCarloAnswersEveryInputLegallyInTimeAndPlaysAGame()
        {
            var game = NewGame(1, 1);
            // A bluffed duel on d5, a declined duel on c7, then a promotion on b8.
            var probe = new MonteCarloProbe(game, TimeSpan.FromMilliseconds(30),
                "e2-e4", "d7-d5", "e4xd5", "1", "0", "0", "1", "h7-h6", "d5-d6", "h6-h5", "d6xc7", "0", "h5-h4", "B8", "0", "3");
            game.Start(probe);
            game.Finish();
            Assert.NotNull(game.Situation.Matchup.Result);
            // Six distinct kinds were asked: move, promotion, duel offer, both bids and the bluff
            // reward.
            Assert.Equal(6, probe.Asked.Count);
            // The script's final "3" is read as the QUEEN rank.
            Assert.Equal(PromotionRank.QUEEN, game.History.Promotions[0]);
        }

        [Fact]
        public void Job3_MinimaxWithClassifierScoreWinsAWholeGameWithDuels()
        {
            // Light's classifiers add and Dark's subtract, so a higher score favours Light.
            Func<Game, double> scorer = g => ClassifierSet.Get(g).Sum(c => c.Team == Color.Light ? c.Score(g) : -c.Score(g));
            var won = false;
            // This plays up to six games and stops at the first Light win that also recorded a
            // defender bid.
            for (var i = 0; i < 6 && !won; i++)
            {
                var game = NewGame(1, 1);
                game.Start(new ColorGameController(game, new MinimaxController(game, scorer), new RandomGameController(game)));
                game.Finish();
                won = game.Situation.Matchup.Result.Winner == Color.Light && game.History.DuelDefenderBids.Count > 0;
            }
            Assert.True(won);
        }

        [Theory, MemberData(nameof(Armies))]
        public void Job4_FenReadsBackTheSamePosition(int army)
        {
            var game = NewGame(army, (army + 2) % 6);
            game.StartWithMiniStep(null);
            Assert.Equal(game.Situation.FEN(), new FEN2(game.Situation.FEN()).ToSituation(RulesVersion.Latest).FEN());
            game.Controller = Randoms(game);
            // At most fifteen random steps are played, stopping early once a result exists.
            for (var i = 0; i < 15 && game.Situation.Matchup.Result == null; i++) game.Step(null);
            // Only side and placement are read back; counters and en passant are not.
            var fen = game.Situation.FEN();
            // Only the first three space-separated fields are compared, and in the FEN strings of
            // CoreRuleTests these are the leading field, the placement and the side to move.
            Assert.Equal(fen.Split(' ').Take(3), new FEN2(fen).ToSituation(RulesVersion.Latest).FEN().Split(' ').Take(3));
        }

        [Fact]
        public void Job5_UndoRestoresAndHistoryReplaysAGame()
        {
            // Defender bids are summed over the six recorded games, and the final assert needs at
            // least one duel to reach bidding.
            var bids = 0;
            for (var army = 0; army < 6; army++)
            {
                // This pairs 0 with 5, 1 with 4 and so on, so each army plays once on each side.
                var game = NewGame(army, 5 - army);
                game.Start(Randoms(game));
                for (var i = 0; i < 20; i++) game.Step(null);
                var before = State(game);
                var undo = new Undo();
                // Up to sixty steps are recorded into undo, fewer if the game ends. After Resolve
                // the state must equal the snapshot taken before them.
                for (var i = 0; i < 60 && game.Situation.Matchup.Result == null; i++) game.Step(undo);
                undo.Resolve();
                Assert.Equal(before, State(game));
                game.Finish();

                // History keeps undone choices, so the recorded game is a fresh one.
                game = RandomGame(army, 5 - army);
                var replay = NewGame(army, 5 - army);
                // The history controller answers the replay's inputs from the recorded game.
                replay.Start(new HistoryGameController(replay, game, null));
                replay.Finish();
                Assert.Equal(State(game), State(replay));
                Assert.Equal(State(game), State(game.CopyFromHistory()));
                bids += game.History.DuelDefenderBids.Count;
            }
            Assert.NotEqual(0, bids);
        }

        [Fact]
        public void Job6_FischerClockLosesTimeSpentAndGainsIncrementUpToMax()
        {
            var t0 = new DateTime(2020, 1, 1);
            var game = NewGame(1, 1);
            Func<int, TimeSpan> s = n => TimeSpan.FromSeconds(n);
            // The asserts fit each turn starting by adding the 5 s increment, capped at 62 s.
            // Light starts at t0 with 60 + 5 capped to 62 and spends 10 s, leaving 52 while Dark
            // moves. Dark starts at t0+10 with 62 and has 60 two seconds later. After Dark moves
            // at t0+12, Light has 52 + 5 = 57.
            var light = game.Situation.Matchup.Light.Clock = new FischerTime(s(60), s(62), s(5));
            var dark = game.Situation.Matchup.Dark.Clock = new FischerTime(s(60), s(62), s(5));
            game.Start(Randoms(game), t0, null);
            game.Step(null, t0 + s(10));
            Assert.Equal(s(52), light.TimeRemaining(t0 + s(30)));
            Assert.Equal(s(60), dark.TimeRemaining(t0 + s(12)));
            game.Step(null, t0 + s(12));
            Assert.Equal(s(57), light.TimeRemaining(t0 + s(12)));
            // Remaining time stops at zero, since 57 s minus 88 s would be negative.
            Assert.Equal(TimeSpan.Zero, light.TimeRemaining(t0 + s(100)));
            // Starting a clock that the game already started must throw.
            Assert.Throws<ProgrammingException>(() => light.Start(t0, null));
        }

        [Fact]
        public void Job7_EloWinBetweenEqualsMovesTwelvePoints()
        {
            // With equal default ratings the winner gains 12 and the loser drops 12. This fits a
            // start of 1200 each, a factor of 24 and an expected score of 0.5.
            var (one, two) = (new EloRating(), new EloRating());
            EloRating.UpdateScores(one, two, WeltaVan.Result.Win);
            Assert.Equal((1212, 1188), (one.Score, two.Score));
        }

        [Fact]
        public void Job8_SchedulerAndWaitLoopWaitForDeadlinesPastTwentyFiveDays()
        {
            // Thirty days is past int.MaxValue milliseconds (about 24.8 days), the longest single
            // int timeout, yet the runner must still pick up the task added later.
            var scheduler = new TaskSchedulerX();
            var ran = new ManualResetEventSlim();
            scheduler.AddTask(() => { }, DateTime.UtcNow.AddDays(30));
            var runner = Task.Factory.StartNew(scheduler.ExecuteTasksForever, TaskCreationOptions.LongRunning);
            // The pause lets the runner begin waiting on the far deadline before the due task
            // arrives.
            Thread.Sleep(200);
            scheduler.AddTask(ran.Set, DateTime.UtcNow);
            Assert.True(ran.Wait(5000), runner.Exception?.InnerException?.Message);

            var loop = new WaitLoop { WaitUntil = DateTime.UtcNow.AddDays(30) };
            var woke = new ManualResetEventSlim();
            var waiter = Task.Factory.StartNew(() => { loop.Wait(); woke.Set(); }, TaskCreationOptions.LongRunning);
            Thread.Sleep(200);
            // Moving the deadline to now must wake the loop within five seconds.
            loop.WaitUntil = DateTime.UtcNow;
            Assert.True(woke.Wait(5000), waiter.Exception?.InnerException?.Message);
        }

        [Fact]
        public void Job9_BinaryMessagesReadBackTheProjectsTypesOnly()
        {
            var sent = new List<Chess2.Result> { new Chess2.Result(Color.Dark, Chess2.Result.Reasons.RESIGNATION), new Chess2.Result(null, Chess2.Result.Reasons.FIFTY_MOVES) };
            var read = Serialize.From64<List<Chess2.Result>>(sent.To64());
            // A Dark winner prints as "0-1", and a null winner prints as the draw "1/2-1/2".
            Assert.Equal(new[] { "0-1 RESIGNATION", "1/2-1/2 FIFTY_MOVES" }, read.Select(r => r.String + " " + r.Reason));
            // A framework type, here Version, must not read back as object.
            Assert.Throws<SerializationException>(() => new Version(1, 2).ToBytes().To<object>());
        }

        [Fact]
        public void Job10_AnalyticAndClockTextShowNestedNullsAndNegativeSpans()
        {
            var analytic = new Analytic("ai.classifiers");
            analytic.Add("Light", new Hashtable { { "Mobility", 20 }, { "Army", null } });
            Assert.Contains("Army: null", analytic.ToString());
            Assert.Contains("Mobility: 20", analytic.ToString());

            string[] parts = null;
            // Negative spans keep their sign, and 423 s is 7 min 3 s, shown as "07:03".
            Assert.Equal("-05:00", TimeSpan.FromMinutes(-5).Nice(ref parts));
            Assert.Equal("07:03", TimeSpan.FromSeconds(423).Nice(ref parts));
        }
    }
}
