/*
 * Counts a team's pieces whose runtime type is exactly the given type, so subclasses do not match.
 * The starting count sets the scale: a full set scores +1 and none scores -1.
 */
using System;
using WeltaVan;

namespace Chess2.AI.Classifiers {
	public class PieceCounter : ClassifierBase, Classifier {
		private Type Match;

		public PieceCounter(Type match, int initialCount, Color team)
			: base(team, initialCount) {
			Match = match;
		}

		public override int Count(Game game) {
			int count = 0;
			foreach(var pair in game.Situation.Position.PiecesOwnedBy(Team)) {
				if(pair.Value.GetType() == Match) {
					count++;
				}
			}
			return count;
		}

		public override string Name {
			// Labels the counter with the matched type, e.g. "Pawn Count".
			get{ return "{0} Count".FormatX(new object[]{Match.Name}); }
		}
	}
}
