using System;
using System.Linq;
using System.Collections.Generic;
using WeltaVan;

namespace Chess2 {
	/// <summary>
	/// Runs when a duel ends with both bids at zero; the attacker then picks the reward.
	/// </summary>
	[Serializable]
	internal class BluffCalledPhase : GamePhase {
		public override InputType WillAskForInputType(Situation situation) {
			return InputType.CallBluffReward;
		}

		public override Color? ToAct(Situation situation) {
			return situation.Round.Attacker.Color;
		}

		public override void Do(Todo todo, Undo undo, Game game) {
			var reward = game.Controller.GetCallBluffReward();
			game.Observer.OnCallBluffRewardSelected(reward);
			reward.Resolve(game.Situation, undo);
		}
	}

	/// <summary>
	/// Asks the defender whether to pay for a duel against this capture.
	/// </summary>
	[Serializable]
	internal class DuelOfferPhase : GamePhase {
		private readonly Capture Capture;
		private readonly Duel Duel;

		public DuelOfferPhase(Capture capture, Duel duel) {
			Capture = capture;
			Duel = duel;
		}

		public override InputType WillAskForInputType(Situation situation) {
			return InputType.OfferDuel;
		}

		public override Color? ToAct(Situation situation) {
			return situation.Round.Defender.Color;
		}

		public override void Do(Todo todo, Undo undo, Game game) {
			var offered = game.Controller.OfferDuel(Duel);
			game.Observer.DuelOfferSelected(offered);
			if (offered) {
				// The cost is paid before any bid is made, so declining a duel costs nothing.
				Duel.Purchase(game.Situation, undo);
				todo.Push(new DuelPhaseOne(Duel, Capture), undo);
			} else {
				todo.Push(new EndCapturePhase(Capture, true), undo);
			}
		}
	}

	/// <summary>
	/// Takes the attacker's bid, settles the duel and decides whether the capturing piece survives.
	/// </summary>
	[Serializable]
	internal class DuelPhaseTwo : GamePhase {
		private readonly Capture Capture;
		private readonly Duel Duel;
		private readonly Bid DefenderBid;

		public DuelPhaseTwo(Capture capture, Bid defenderBid, Duel duel) {
			Capture = capture;
			DefenderBid = defenderBid;
			Duel = duel;
		}

		public override InputType WillAskForInputType(Situation situation) {
			return situation.Round.Attacker.Stones.Count == 0? InputType.None : InputType.DuelAttackerBid;
		}

		public override Color? ToAct(Situation situation) {
			return WillAskForInput(situation)? situation.Round.Attacker.Color : (Color?) null;
		}

		public override void Do(Todo todo, Undo undo, Game game) {
			Bid attackerBid;
			// With no stones the attacker cannot bid, so a zero bid is used without asking.
			if (game.Situation.Round.Attacker.Stones.Count == 0) attackerBid = new Bid(0); else {
				attackerBid = game.Controller.GetDuelAttackerBid(Duel);
				game.Observer.DuelAttackerBidSelected(attackerBid);
			}

			var captured = false;
			var resolver = new DuelResolver {
				OnCaptureAttacker = () => {
					// Set from the resolver callback so that the code after Resolve knows whether
					// the attacker was taken.
					captured = true;
					var piece = game.Situation.Position.RemovePiece(Duel.At, undo);
					game.Situation.RemovedPiece(piece, Duel.At, undo);
					// Losing a capturing pawn gives the defender a stone at that square.
					if (piece is Pawn) game.Situation.Round.Defender.Stones.Gain(Duel.At, undo);
				},
				OnCallBluff = () => { todo.Push(new BluffCalledPhase(), undo); }
			};

			Duel.Resolve(resolver, game.Situation, attackerBid, DefenderBid, undo);
			
			Result result;
			// If the current turn is no longer legal once the attacker is removed, the defender
			// wins by checkmate.
			if (captured && !game.Situation.Turn.Legal(game.Situation)) {
				result = new Result(game.Situation.Round.Defender.Color, Result.Reasons.CHECKMATE);
				todo.Push(new GameOverPhase(result), undo);
			}

			// Pushed after any GameOverPhase, so it runs first; a follow-up move is allowed only
			// if the attacker survived.
			todo.Push(new EndCapturePhase(Capture, !captured), undo);
		}

		private class DuelResolver : IDuelResolver {
			public Action OnCallBluff;
			public Action OnCaptureAttacker;

			public void CallBluff() {
				OnCallBluff();
			}

			public void CaptureAttacker() {
				OnCaptureAttacker();
			}
		}
	}

	/// <summary>
	/// Decides without input whether a duel can be offered at all.
	/// </summary>
	[Serializable]
	internal class PreDuelOfferPhase : GamePhase {
		private readonly Capture Capture;

		public PreDuelOfferPhase(Capture capture) {
			Capture = capture;
		}

		public override InputType WillAskForInputType(Situation situation) {
			return InputType.None;
		}

		public override void Do(Todo todo, Undo undo, Game game) {
			if (!Capture.Defender.CanDuel(Capture.Attacker)) {
				todo.Push(new EndCapturePhase(Capture, true), undo);
				return;
			}

			var duel = new Duel(Capture);

			// The defender must keep at least one stone after paying; with a cost of 1 and one
			// stone, 1 - 1 = 0 < 1, so no duel is offered.
			if (game.Situation.Round.Defender.Stones.Count - duel.StoneCost < 1) {
				todo.Push(new EndCapturePhase(Capture, true), undo);
				return;
			}

			todo.Push(new DuelOfferPhase(Capture, duel), undo);
		}
	}

	[Serializable]
	internal class DuelPhaseOne : GamePhase {
		private readonly Duel Duel;
		private readonly Capture Capture;

		public DuelPhaseOne(Duel duel, Capture capture) {
			Duel = duel;
			Capture = capture;
		}

		public override InputType WillAskForInputType(Situation situation) {
			return situation.Round.Attacker.Stones.Count == 0? InputType.None : InputType.DuelDefenderBid;
		}

		public override Color? ToAct(Situation situation) {
			return WillAskForInput(situation)? situation.Round.Defender.Color : (Color?) null;
		}

		public override void Do(Todo todo, Undo undo, Game game) {
			Bid DefenderBid;
			// With a stoneless attacker the defender bids 1 automatically, and the attacker's
			// forced 0 then loses, since 1 > 0 captures the attacker in Duel.Resolve.
			if (game.Situation.Round.Attacker.Stones.Count == 0) DefenderBid = new Bid(1); else {
				DefenderBid = game.Controller.GetDuelDefenderBid(Duel);
				game.Observer.DuelDefenderBidSelected(DefenderBid);
			}
			todo.Push(new DuelPhaseTwo(Capture, DefenderBid, Duel), undo);
		}
	}

	/// <summary>
	/// Finishes a capture by recording the removed defender, ending the game on a king capture,
	/// queuing any follow-up move and paying a stone for an enemy pawn.
	/// </summary>
	[Serializable]
	internal class EndCapturePhase : GamePhase {
		private readonly Capture Capture;
		private readonly bool CanFollowUp;

		public EndCapturePhase(Capture capture, bool canFollowUp) {
			Capture = capture;
			CanFollowUp = canFollowUp;
		}

		public override InputType WillAskForInputType(Situation situation) {
			return InputType.None;
		}

		public override void Do(Todo todo, Undo undo, Game game) {
			game.Situation.RemovedPiece(Capture.Defender, Capture.Battleground, undo);

			switch (Capture.Defender) {
			// With checks enabled, taking a king ends the game at once for its opponent and skips
			// both the follow-up and the stone.
			case King _ when game.Situation.EnableChecks:
				var result = new Result(Capture.Defender.Team.Opponent(), Result.Reasons.CHECKMATE);
				todo.Push(new GameOverPhase(result), undo);
				return;
			}

			if (CanFollowUp && Capture.FollowUp != null) todo.Push(new MovePhase(Capture.FollowUp), undo);

			// Only enemy pawns pay out: the round's attacker gets one stone, capped by
			// StoneBag.Max.
			if (Capture.Attacker.Team != Capture.Defender.Team && Capture.Defender is Pawn) {
				game.Situation.Round.Attacker.Stones.Gain(Capture.Battleground, undo);
			}
		}
	}

	/// <summary>
	/// Closes a round by checking for draws, expiring en passant and swapping attacker and defender
	/// before the next RoundPhase.
	/// </summary>
	[Serializable]
	internal class EndRoundPhase : GamePhase {
		public override InputType WillAskForInputType(Situation situation) {
			return InputType.None;
		}

		public override void Do(Todo todo, Undo undo, Game game) {
			var significance = new Situation.Significance(game.Situation);

			if (undo != null) undo.Push(() => game.Situation.Repetitions.Remove(significance));
			game.Situation.Repetitions.Add(significance);
			// Counts this position; its third occurrence (count 3 > 2) is a draw.
			if (game.Situation.Repetitions.Get(significance) > 2) {
				todo.Push(new GameOverPhase(new Result(null, Result.Reasons.THREEFOLD_REPETITION)), undo);
				return;
			}

			game.Situation.Counter.Increment(undo);
			// Draws once the counter since its last reset passes 49, that is, at 50.
			if (game.Situation.Counter.SinceReset > 49) {
				todo.Push(new GameOverPhase(new Result(null, Result.Reasons.FIFTY_MOVES)), undo);
				return;
			}

			// Unless BuggyTwoKingPawn is set, en passant lapses here when the defender, who moves
			// next round, matches EnPassantColor; with that rule set, MovePhase clears it instead.
			if (!game.Situation.Rules.BuggyTwoKingPawn && game.Situation.EnPassant != null && game.Situation.Round.Defender.Color == game.Situation.EnPassantColor) {
				if (undo != null) {
					var restore = game.Situation.EnPassant;
					undo.Push(() => game.Situation.EnPassant = restore);
				}
				game.Situation.EnPassant = null;
			}

			game.Situation.Round = new Round(game.Situation.Round.Defender, game.Situation.Round.Attacker);
			// Swapping is its own inverse, so the undo simply swaps again.
			if (undo != null) undo.Push(() => game.Situation.Round = new Round(game.Situation.Round.Defender, game.Situation.Round.Attacker));
			todo.Push(new RoundPhase(), undo);
		}
	}

	/// <summary>
	/// With checks enabled, ends the game if every one of the attacker's kings has crossed the
	/// midline or if the attacker has checkmated.
	/// </summary>
	[Serializable]
	internal class EndTurnPhase : GamePhase {
		public override InputType WillAskForInputType(Situation situation) {
			return InputType.None;
		}

		public override void Do(Todo todo, Undo undo, Game game) {
			Result result = null;
			if (!game.Situation.EnableChecks) return;
			var invaded = game.Situation.Position.Kings(game.Situation.Round.Attacker.Color).All(k => ((King)game.Situation.Position.GetPiece(k)).CrossedMidline(k));
			if (invaded) {
				result = new Result(game.Situation.Round.Attacker.Color, Result.Reasons.MIDLINE_INVASION);
			} else if (game.IsCheckmate()) result = new Result(game.Situation.Round.Attacker.Color, Result.Reasons.CHECKMATE);

			if (result != null) {
				todo.Push(new GameOverPhase(result), undo);
			}
		}
	}

	[Serializable]
	internal class GameOverPhase : GamePhase {
		private readonly Result Result;

		public GameOverPhase(Result result) {
			Result = result;
		}

		public override InputType WillAskForInputType(Situation situation) {
			return InputType.None;
		}

		public override void Do(Todo todo, Undo undo, Game game) {
			// Clearing drops every queued phase so that play stops; the undo restores the old
			// stack.
			todo.Clear(undo);
			if (undo != null) {
				var restore = game.Situation.Matchup.Result;
				undo.Push(() => game.Situation.Matchup.Result = restore);
			}
			game.Situation.Matchup.Result = Result;

			game.View.OnGameUpdated();
		}
	}

	/// <summary>
	/// Resolves a move and, if it captured, routes to the duel check or straight to ending the
	/// capture.
	/// </summary>
	[Serializable]
	internal class MovePhase : GamePhase {
		private readonly Move Move;

		public MovePhase(Move move) {
			Move = move;
		}

		public override InputType WillAskForInputType(Situation situation) {
			return InputType.None;
		}

		public override void Do(Todo todo, Undo undo, Game game) {
			var capture = Move.Resolve(game.Situation, undo);

			// Under BuggyTwoKingPawn, any move other than an en-passantable pawn move clears the
			// en passant state at once.
			if (game.Situation.Rules.BuggyTwoKingPawn && !(Move is Pawn.EnPassantable)) {
				if (undo != null) {
					var restore = game.Situation.EnPassant;
					undo.Push(() => game.Situation.EnPassant = restore);
				}
				game.Situation.EnPassant = null;
			}

			if (capture == null) return;

			if (Move.CanDuel()) {
				todo.Push(new PreDuelOfferPhase(capture), undo);
			} else {
				todo.Push(new EndCapturePhase(capture, true), undo);
			}
		}
	}

	[Serializable]
	internal class PromotionPhase : GamePhase {
		private readonly Square At;

		public PromotionPhase(Square at) {
			At = at;
		}

		public override InputType WillAskForInputType(Situation situation) {
			return InputType.Promotion;
		}

		public override void Do(Todo todo, Undo undo, Game game) {
			// The old piece is lifted before asking, recorded as removed, and then replaced by
			// promotion.Resolve.
			var previous = game.Situation.Position.RemovePiece(At, undo);
			var promotion = game.Controller.SelectPromotion(At);
			game.Observer.PromotionSelected(promotion);
			game.Situation.RemovedPiece(previous, At, undo);
			promotion.Resolve(game.Situation, At, undo);
		}

		public override Color? ToAct(Situation situation) {
			return situation.Round.Attacker.Color;
		}
	}

	[Serializable]
	internal class RoundPhase : GamePhase {
		public override InputType WillAskForInputType(Situation situation) {
			return InputType.None;
		}

		public override void Do(Todo todo, Undo undo, Game game) {
			// Pushed first so it runs after every turn; the turns are pushed in reverse so that
			// the first turn is popped first.
			todo.Push(new EndRoundPhase(), undo);
			foreach (var turn in game.Situation.Round.Attacker.Army.Turns().Reverse()) {
				todo.Push(new TurnPhase(turn), undo);
			}
		}
	}

	/// <summary>
	/// Stack of pending phases, each change of which can be reversed through Undo.
	/// </summary>
	[Serializable]
	internal class Todo {
		internal Stack<GamePhase> Remaining = new Stack<GamePhase>();

		public void Push(GamePhase phase, Undo undo) {
			Remaining.Push(phase);
			if (undo != null) undo.Push(() => Remaining.Pop());
		}

		public void Clear(Undo undo) {
			if (undo != null) {
				// Undo restores this same stack object with its phases intact.
				var restore = Remaining;
				undo.Push(() => Remaining = restore);
			}
			Remaining = new Stack<GamePhase>();
		}

		public GamePhase Pop(Undo undo) {
			var phase = Remaining.Pop();
			// Re-pushes with a null undo so that undoing records nothing new.
			if (undo != null) undo.Push(() => Push(phase, null));
			return phase;
		}

		public int Count { get { return Remaining.Count; } }
		public GamePhase Peek() { return Remaining.Peek(); }
	}

	
	/// <summary>
	/// Asks the attacker for one move; EndTurnPhase is pushed first so it runs after the move.
	/// </summary>
	[Serializable]
	internal class TurnPhase : GamePhase {
		private readonly Turn Turn;

		public TurnPhase(Turn turn) {
			Turn = turn;
		}

		public override InputType WillAskForInputType(Situation situation) {
			return InputType.Move;
		}

		public override void Do(Todo todo, Undo undo, Game game) {
			todo.Push(new EndTurnPhase(), undo);
			if (undo != null) {
				var restore = game.Situation.Turn;
				undo.Push(() => game.Situation.Turn = restore);
			}
			// Stored before the move resolves so that later phases, such as DuelPhaseTwo, read
			// this turn from the situation.
			game.Situation.Turn = Turn;
			var move = game.Controller.SelectMove();
			game.Observer.MoveSelected(move);
			todo.Push(new MovePhase(move), undo);
		}

		public override Color? ToAct(Situation situation) {
			return situation.Round.Attacker.Color;
		}
	}
}
