/*
 * Picks each decision for the real game by running many random playouts in parallel for a fixed
 * time, then returning the best-scoring first choice. Each playout copies the matchup and replays
 * the real game's recorded history through a HistoryGameController. When the history runs out, it
 * hands control to a MonteCarloGameControllerHelper, which chooses options through the search
 * structure. A finished playout is scored from the perspective of the side being played, and the
 * score is back-propagated. The same simulation serves every decision type, because choices travel
 * as IntOrMove values that are cast back to moves, enum values or bids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WeltaVan;
using WeltaVan.AI;

namespace Chess2.AI {

    public class MonteCarloGameController: GameController {
        int NumThreads;
        TimeSpan TimePerMove;

        public MonteCarloGameController(Game game, int numThreads, TimeSpan timePerMove) :base(game) {
            NumThreads = numThreads;
            TimePerMove = timePerMove;
			// History is recorded on the real game so that each playout can replay it before
			// searching.
			game.AddHistory();
        }
        
        /// <summary>
        /// Starts one long-running task that keeps playing and back-propagating playouts until its
        /// game budget or the shared deadline is passed. It returns a function that blocks until
        /// the task ends and then yields the number of games that task played.
        /// </summary>
        Func<int> AddThread(MonteCarloActive<IntOrMove> monteCarlo, Player playAs, DateTime endTime, int maxGames){
            //Create a new one, so there's no share state anymore
            monteCarlo = new MonteCarloActive<IntOrMove>(monteCarlo);
			int numGames = 0;
            Func<int> thread = delegate {
                while(true){
                    // The check runs before a game is played, so a thread can finish maxGames + 1
                    // games.
                    if(numGames > maxGames){
                        break;
                    }
                    if(DateTime.UtcNow > endTime) {
                        break;
                    }
                    // Sleep(0) yields the rest of the time slice to other ready threads between
                    // playouts.
                    Thread.Sleep(0);
                    var game = PlayNewGame(playAs, monteCarlo);
                    var value = GetGameValue(game, playAs);
                    monteCarlo.BackPropagate(value);
                    numGames++;
                }
                return numGames;
            };
            var result = Task.Factory.StartNew(thread, TaskCreationOptions.LongRunning);
            return delegate{
                result.Wait();
                return numGames;
            };
        }

        /// <summary>
        /// Runs the playouts on NumThreads tasks until the deadline of now plus TimePerMove, waits
        /// for all of them and logs the total games played. The first of the best values is the
        /// chosen decision.
        /// </summary>
        IntOrMove SimulationForValue(Player playAs){
            var monteCarlo = new MonteCarloActive<IntOrMove>();
            var threads = new List<Func<int>>();
            var endTime = DateTime.UtcNow + TimePerMove;
            // The two-million game cap is split evenly across threads, for example 4 threads get
            // 500000 each. NumThreads must be nonzero or this divides by zero.
            var maxGames = 2000000/NumThreads;
            foreach(var _ in Sequences.Count(NumThreads)){
                threads.Add(AddThread(monteCarlo, playAs, endTime, maxGames));
            }
            var games = 0;
            // Each call blocks until its task finishes, so every thread has stopped before the
            // best value is read.
            foreach(var thr in threads){
                games += thr();
            }
            Logger.Log("Played {0} games".FormatX(games));
            var result = monteCarlo.BestValues(false).First();
            //Let go of everything and hope GC clears it up properly
            monteCarlo = null;
            GC.Collect();
            return result;
        }

        /// <summary>
        /// Scores a light win as +1, a dark win as -1 and no winner as 0, then flips the sign when
        /// playing dark. For example, a dark win scored for the dark player gives -1 * -1 = 1.
        /// </summary>
        protected double GetGameValue(Game game, Player playAs) {
            var result = game.Situation.Matchup.Result;
            var value = 0.0;
            if(result.Winner.HasValue) {
                switch(result.Winner.Value) {
                    case Color.Dark:
                        value = -1;
                        break;
                    case Color.Light:
                        value = 1;
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            if(playAs.Color == Color.Dark) {
                value *= -1;
            }
            return value;
        }

        /// <summary>
        /// The simulated game runs on a copy of the matchup with the same rules, so playouts do not
        /// touch the real position.
        /// </summary>
        Game PlayNewGame(Player playAs, MonteCarloActive<IntOrMove> monteCarlo){
            var game = new Game(Game.Situation.Matchup.CopyForSim(), Game.Situation.Rules);
            // playAs is remapped to the copy's player of the same color, because the helper
            // identifies the side to maximise by comparing against the copy's round players.
            if(playAs.Color == Color.Light) {
                playAs = game.Situation.Matchup.Light;
            } else {
                playAs = game.Situation.Matchup.Dark;
            }
            var monteCarloController = new MonteCarloGameControllerHelper(game, monteCarlo, playAs);
            var hist = new HistoryGameController(game, Game, monteCarloController);
            // Start plays the recorded history first and then lets the helper choose until the
            // game is finished.
            game.Start(hist);
            game.Finish();
            return game;
        }

        public override CallBluffReward GetCallBluffReward() {
            // The simulation's integer is cast straight back to the enum, matching how the helper
            // encodes the reward options.
            return (CallBluffReward) SimulationForValue(Game.Situation.Round.Attacker).Int;
        }

        public override Bid GetDuelAttackerBid(Duel duel) {
            var playerToAct = Game.Situation.Round.Attacker;
            var val = SimulationForValue(playerToAct).Int;
            return new Bid(val);
        }

        public override Bid GetDuelDefenderBid(Duel duel) {
            var playerToAct = Game.Situation.Round.Defender;
            var val = SimulationForValue(playerToAct).Int;
            return new Bid(val);
        }

        /// <summary>
        /// The defender decides whether to accept a duel. A nonzero simulated value means accept,
        /// matching the 0/1 options the helper offers.
        /// </summary>
        public override bool OfferDuel(Duel offer) {
            var playerToAct = Game.Situation.Round.Defender;
            var val = SimulationForValue(playerToAct);
            return val.Int != 0;
        }

        public override Move SelectMove() {
            var playerToAct = Game.Situation.Round.Attacker;
            var val = SimulationForValue(playerToAct);
            return val.Move;
        }

        public override PromotionRank SelectPromotion(Square at) {
            return (PromotionRank) SimulationForValue(Game.Situation.Round.Attacker).Int;
        }
    }
}
