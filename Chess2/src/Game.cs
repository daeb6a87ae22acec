using System;
using System.Collections.Generic;
using WeltaVan;

namespace Chess2
{
    public class Game
    {
        /// <summary>
        /// Null until AddHistory runs, and CopyFromHistory reads it, so a game must have called
        /// AddHistory before it can be copied.
        /// </summary>
        public History History { get; protected set; }
        public GameController Controller;

        public readonly Situation Situation;

        public Game(Situation situation)
        {
            this.Situation = situation;
        }

        public Game(Matchup matchup, RulesVersion rules) : this(new Situation(matchup, rules))
        {
            // Nothing.
        }

        /// <summary>
        /// Builds a fresh game on simulation copies of both players with the same rules. It runs
        /// the setup phases that need no input and starts Light's clock, then replays the recorded
        /// choices one step at a time. Each step takes the front entry of whichever list matches
        /// the kind of input the new game will ask for next. The loop ends once every list is
        /// drained, because Count sums all six lists.
        /// </summary>
        public Game CopyFromHistory()
        {
            var dest = new Game(this.Situation.Matchup.CopyForSim(), this.Situation.Rules);
            dest.StartWithMiniStep(null);
            dest.Situation.Matchup.Light.Clock.Start(null);

            // Replay removes entries as it consumes them, so it works on a copy and leaves this
            // game's record intact.
            var history = this.History.Copy();

            while (history.Count() > 0)
            { dest.Step(() =>
            {
                // Each list is consumed front first, and the kind of input asked decides which
                // list is read. With Moves [m1, m2] and Promotions [Q], a game that asks Move,
                // then Promotion, then Move is fed m1, then Q, then m2.
                switch (dest.Situation.WillAskForInputType())
                {
                    case InputType.CallBluffReward: { var result = new IntOrMove((Int32)history.CallBluffRewards[0]); history.CallBluffRewards.RemoveAt(0); return result; }
                    case InputType.DuelAttackerBid: { var result = new IntOrMove(history.DuelAttackerBids[0].Stones); history.DuelAttackerBids.RemoveAt(0); return result; }
                    case InputType.DuelDefenderBid: { var result = new IntOrMove(history.DuelDefenderBids[0].Stones); history.DuelDefenderBids.RemoveAt(0); return result; }
                    case InputType.Move:            { var result = new IntOrMove(history.Moves[0]);                   history.Moves.RemoveAt(0);            return result; }
                    case InputType.OfferDuel:       { var result = new IntOrMove(history.DuelOffers[0].ToInt());      history.DuelOffers.RemoveAt(0);       return result; }
                    case InputType.Promotion:       { var result = new IntOrMove((Int32)history.Promotions[0]);       history.Promotions.RemoveAt(0);       return result; }
                    // Any other input kind cannot be replayed and throws.
                    default: throw new NotImplementedException();
                }
            }, null, DateTime.UtcNow); }

            return dest;
        }

        /// <summary>
        /// After each Step, OnBoardUpdated is sent to every viewer added here.
        /// </summary>
        public MasterGameViewer View = new MasterGameViewer();

        public void AddViewer(GameViewer view)
        {
            this.View.Add(view);
        }

        public MasterGameObserver Observer = new MasterGameObserver();

        public void AddObserver(GameObserver observer)
        {
            this.Observer.Add(observer);
        }

        public void AddHistory()
        {
            if (this.History != null) return;

            if (    Situation.Todo.Count     != 0
                && !(Situation.Todo.Peek() is SetupPhase))
            {
                throw new LibraryUsageException("Cannot add history after game stepped");
            }

            this.History = new History();
            this.AddObserver(new HistoryObserver(this.History));
        }

        /// <summary>
        /// Sets the first Round with Light attacking Dark and pushes a SetupPhase without an undo.
        /// No phase runs until a step.
        /// </summary>
        public void Start(GameController controller)
        {
            this.Controller = controller;

            this.Situation.Round = new Round(Situation.Matchup.Light, Situation.Matchup.Dark);
            this.Situation.Todo.Push(new SetupPhase(), null);
        }

        /// <summary>
        /// Runs phases while the top phase will not ask for input. Their changes go into a local
        /// Undo that is never resolved. Doing is set during each phase so that ToAct and
        /// WillAskForInputType report the running phase.
        /// </summary>
        public void StartWithMiniStep(GameController controller)
        {
            Start(controller);

            var undo = new Undo();
            var todo = this.Situation.Todo;

            while (!todo.Peek().WillAskForInput(this.Situation))
            {
                var phase = todo.Pop(undo);
                this.Situation.Doing = phase;
                phase.Do(todo, undo, this);
            }

            this.Situation.Doing = null;
        }

        /// <summary>
        /// ToAct().Value throws InvalidOperationException if no side is to act, so this needs a
        /// phase that reports one.
        /// </summary>
        public void Start(GameController controller, DateTime when, Undo undo)
        {
            Start(controller);

            this.Situation.Matchup.Team(this.Situation.ToAct().Value).Clock.Start(when, undo);
        }

        /// <summary>
        /// Steps with the current Controller until some phase sets Matchup.Result.
        /// </summary>
        public void Finish()
        {
            while (Situation.Matchup.Result == null) { Step(null); }
        }

        void InnerStep(Undo undo)
        {
            var asked = false;
            var todo = this.Situation.Todo;

            while (true)
            {
                if (todo.Count == 0 || (asked == true && todo.Peek().WillAskForInput(this.Situation))) { break; }

                var phase = todo.Pop(undo);
                this.Situation.Doing = phase;

                // Read before Do runs the phase, because Do changes the situation the answer
                // depends on.
                asked = asked || phase.WillAskForInput(this.Situation);
                phase.Do(todo, undo, this);
            }

            this.Situation.Doing = null;
        }

        /// <summary>
        /// Stops the acting side's clock at when, runs one step, then starts the clock of whoever
        /// acts next. At game end ToAct is null and no clock is started. Both clock changes are
        /// pushed onto the same undo as the step.
        /// </summary>
        public void Step(Undo undo, DateTime when)
        {
            this.Situation.Matchup.Team(this.Situation.ToAct().Value).Clock.Stop(when, undo);
            {
                InnerStep(undo);
            }
            {
                var maybeToAct = this.Situation.ToAct();

                if (maybeToAct.HasValue)
                {
                    this.Situation.Matchup.Team(maybeToAct.Value).Clock.Start(when, undo);
                }
            }

            View.OnBoardUpdated();
        }

        public void Step(IntOrMove selection, Undo undo, DateTime when)
        {
            Step(() => { return selection; }, undo, when);
        }

        /// <summary>
        /// The previous controller is restored in finally, so a throwing step does not leave the
        /// one-shot controller in place.
        /// </summary>
        public void Step(Func<IntOrMove> selection, Undo undo, DateTime when)
        {
            var previous = this.Controller;
            this.Controller = new OneMoveController(selection, this);

            try
            {
                Step(undo, when);
            }
            finally
            {
                this.Controller = previous;
            }
        }

        /// <summary>
        /// The side to act is read once, before the step. Its clock is started before the step and
        /// stopped after it, so it runs while the step waits for that side's choice. When no side
        /// is to act, neither switch case matches and no clock is touched.
        /// </summary>
        public void Step(Undo undo)
        {
            var toActOrNull = Situation.ToAct();

            Action<Action<Clock>> toAct = what =>
            {
                switch (toActOrNull)
                {
                    case Color.Dark:
                        what(Situation.Matchup.Dark.Clock);
                        break;

                    case Color.Light:
                        what(Situation.Matchup.Light.Clock);
                        break;
                }
            };

            toAct(clock =>
            {
                clock.Start(undo);
            });
            {
                InnerStep(undo);
            }
            toAct(clock =>
            {
                // A result from outside (an online game's server) may have stopped it while the
                // step waited for its choice.
                if (clock.IsRunning()) clock.Stop(undo);
            });

            View.OnBoardUpdated();
        }

        /// <summary>
        /// Checks the round's defender: the callback returns false at the first legal move it sees
        /// and true if there are none. Under FuzzyCheckmate rules exitAtFirstMove is false and the
        /// flag is passed that way. When checks are disabled, the answer is always false.
        /// </summary>
        internal bool IsCheckmate()
        {
            if (!this.Situation.EnableChecks) return false;

            var exitAtFirstMove = !this.Situation.Rules.FuzzyCheckmate;

            return
            Turn.LegalMovesFirstTurn<Boolean>(this.Situation, this.Situation.Round.Defender.Color, moves =>
            {
                foreach (var move in moves)
                { return false; }

                return true;
            }, exitAtFirstMove);
        }

        /// <summary>
        /// Forwards each notification to every viewer in the order they were added; viewers cannot
        /// be removed.
        /// </summary>
        public class MasterGameViewer : GameViewer
        {
            protected readonly List<GameViewer> GameViewers = new List<GameViewer>();

            public void Add(GameViewer viewer)
            {
                this.GameViewers.Add(viewer);
            }

            public void OnBoardUpdated()
            {
                foreach (var view in this.GameViewers)
                {
                    view.OnBoardUpdated();
                }
            }
            public void OnGameUpdated()
            {
                foreach (var view in this.GameViewers)
                {
                    view.OnGameUpdated();
                }
            }
        }

        /// <summary>
        /// Forwards each selection to every observer in the order they were added, including the
        /// HistoryObserver once AddHistory has run.
        /// </summary>
        public class MasterGameObserver : GameObserver
        {
            protected readonly List<GameObserver> Observers = new List<GameObserver>();

            public void Add(GameObserver observer)
            {
                this.Observers.Add(observer);
            }

            public void OnCallBluffRewardSelected(CallBluffReward reward)
            {
                foreach (var observer in this.Observers)
                {
                    observer.OnCallBluffRewardSelected(reward);
                }
            }
            public void DuelAttackerBidSelected(Bid bid)
            {
                foreach (var observer in this.Observers)
                {
                    observer.DuelAttackerBidSelected(bid);
                }
            }
            public void DuelDefenderBidSelected(Bid bid)
            {
                foreach (var observer in this.Observers)
                {
                    observer.DuelDefenderBidSelected(bid);
                }
            }
            public void DuelOfferSelected(bool accepted)
            {
                foreach (var observer in this.Observers)
                {
                    observer.DuelOfferSelected(accepted);
                }
            }
            public void MoveSelected(Move move)
            {
                foreach (var observer in this.Observers)
                {
                    observer.MoveSelected(move);
                }
            }
            public void PromotionSelected(PromotionRank promotion)
            {
                foreach (var observer in this.Observers)
                {
                    observer.PromotionSelected(promotion);
                }
            }
        }
    }
}
