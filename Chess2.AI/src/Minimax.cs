/*
 * Searches the game tree with alpha-beta minimax, Light maximizing and Dark minimizing. Node
 * expands a position by stepping its single shared Game through each option and undoing it
 * afterwards, so children are produced lazily and each stays valid only until the enumeration
 * moves on. A child is the state once the current player's whole turn has ended, carrying the
 * chosen moves, promotions and zero bids that led there. Leaves are scored by the supplied scorer
 * plus tiny random noise, or by the game result.
 */
using WeltaVan;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Chess2.AI {
	public class Node {
		public double? Score {get; set;}
		private Game Game;
		public List<IntOrMove> Selections;
		
		public Node(Game game){
			this.Game = game;
		}
		
		/// <summary>
		/// true stands for Light and false for Dark.
		/// </summary>
		public IEnumerable<Node> Children(bool Player){
			Color playerColor = Player ? Color.Light : Color.Dark;
			foreach (var child in Children(playerColor, new List<IntOrMove>())) {
				yield return child;
			}
		}
		
		private IEnumerable<Node> Children(Color playerColor, List<IntOrMove> previousSelections) {
			var node = this;
			// Yield a leaf when the game is over or the opponent must choose a move; duel prompts,
			// promotions and further moves by playerColor are expanded in place.
			if(node.Game.Situation.Matchup.Result != null
				|| (node.Game.Situation.WillAskForInputType() == InputType.Move
					&& node.Game.Situation.ToAct() != playerColor)) {
				yield return new Node(node.Game) {
					Selections = previousSelections
				};
				yield break;
			}
			
			IEnumerator<IntOrMove> optionEnumerator = null;
			Undo undo = new Undo();
			try {
				// On the first pass the enumerator is built inside the Step callback, where the
				// prompt type is known, and already points at the first option; later passes
				// advance it here.
				while(optionEnumerator == null || optionEnumerator.MoveNext()) {
					IntOrMove option = null;
					node.Game.Step(() => {
						if(optionEnumerator == null) {
							IEnumerable<IntOrMove> options;
							switch(node.Game.Situation.WillAskForInputType()) {
								// Duel offers and defender bids are always answered with 0, so the
								// search follows a single branch for them.
								case InputType.OfferDuel:
									options = new List<IntOrMove>{new IntOrMove(0)};
									break;
								case InputType.DuelDefenderBid:
									options = new List<IntOrMove>{new IntOrMove(0)};
									break;
								case InputType.Move:
									options = LegalMoveGenerator.SelectMove(node.Game)
										.Select(move => new IntOrMove(move));
									break;
								case InputType.Promotion:
									options = node.Game.Situation.Round.Attacker.Army.Promotions()
										.Select(promotion => new IntOrMove((int) promotion));
									break;
								default:
									throw new NotImplementedException();
							}
							optionEnumerator = options.GetEnumerator();
							if(!optionEnumerator.MoveNext()) {
								throw new NotImplementedException();
							}
						}
						option = optionEnumerator.Current;
						return option;
					}, undo, DateTime.UtcNow);
					// Each branch gets its own copy so siblings never share or overwrite one list.
					var newSelections = previousSelections
						.ShallowCopy();
					newSelections
						.Add(option);
					// Children hold this same Game, so each must be evaluated before this loop
					// resumes and rolls the step back.
					foreach(Node child in node.Children(playerColor, newSelections)) {
						yield return child;
					}
					// Roll back this option before stepping the next.
					undo.Resolve();
				}
			}
			finally {
				// Also runs when a consumer stops early, e.g. an alpha-beta cutoff disposing the
				// iterator, so the shared Game is rolled back.
				undo.Resolve();
			}
		}
		
		public bool IsTerminal(bool Player) {
			return this.Game.Situation.Matchup.Result != null;
		}
		
		private double _GetTotalScore(bool Player, Random random, Func<Game, double> scorer){
			// A Light win maps to the largest finite value, a Dark win to the most negative one,
			// and a draw to 0.
			if(Game.Situation.Matchup.Result != null) {
				switch(Game.Situation.Matchup.Result.Winner) {
					case Color.Light: return Double.MaxValue;
					case Color.Dark: return Double.MinValue;
					case null: return 0;
				}
			}
			// Noise below 1e-9 breaks ties between equal evaluations without reordering scores
			// that differ by more than 1e-9.
			var epsilon = random.NextDouble()*1e-9;
			return epsilon + scorer(Game);
		}
		
		public double GetTotalScore(bool Player, Random random, Func<Game, double> scorer) {
			this.Score = _GetTotalScore(Player, random, scorer);
			return this.Score.Value;
		}
	}
	
	public class Minimax {
		private const bool MaxPlayer = true;
		private Func<Game, double> Scorer;

		public Minimax(Func<Game, double> scorer) {
			Scorer = scorer;
		}
		
		
		/// <summary>
		/// Returns the best root child, whose Selections list the whole turn's choices. Strict
		/// comparisons keep the first child on exact ties.
		/// </summary>
		public Node Iterate(Game game, int depth, bool Player) {
			var node = new Node(game);
			Node bestChild = null;
			double score = Player ? Double.NegativeInfinity : Double.PositiveInfinity;
			foreach (Node child in node.Children(Player)) {
				// depth is passed unchanged, so a depth of 0 scores each root child directly. Each
				// root child gets a full window and a fresh Random.
				var newScore = Iterate(child, depth, Double.MinValue, Double.MaxValue, !Player, new System.Random());
				if(Player) {
					if(newScore > score){
						bestChild = child;
						score = newScore;
					}
				}
				else{
					if(newScore < score){
						bestChild = child;
						score = newScore;
					}
				}
			}
			return bestChild;
		}

		private double Iterate(Node node, int depth, double alpha, double beta, bool Player, System.Random random) {
			// Depth exhausted or the game over: score this position as a leaf.
			if (depth == 0 || node.IsTerminal(Player)) {
				return node.GetTotalScore(Player, random, Scorer);
			}
			if (Player) {
				foreach (Node child in node.Children(Player)) {
					alpha = Math.Max(alpha, Iterate(child, depth - 1, alpha, beta, !Player, random));
					// Strict comparison prunes only on an empty window. E.g. with beta 3, a child
					// scoring 5 lifts alpha to 5; the min parent will never choose this node, so
					// the remaining children are skipped.
					if (beta < alpha) {
						break;
					}
				}
				return alpha;
			} else {
				foreach (Node child in node.Children(Player)) {
					beta = Math.Min(beta, Iterate(child, depth - 1, alpha, beta, !Player, random));
					if (beta < alpha) {
						break;
					}
				}
				return beta;
			}
		}
	}
}
