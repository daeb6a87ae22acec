/*
 * Builds the Reaper army's scoring features: queen, bishop, knight and pawn counters with no rook
 * counter, and a mobility classifier built with 135.
 */
using Chess2.AI.Classifiers;
using System.Collections.Generic;

namespace Chess2.AI.Classifiers {
	public class Reaper {
		public static ICollection<Classifier> Get(Game game, Color team){
			return new List<Classifier> {
				new PieceCounter(typeof(ReaperQueen), 1, team),
				new PieceCounter(typeof(Bishop), 2, team),
				new PieceCounter(typeof(Knight), 2, team),
				new PieceCounter(typeof(Pawn), 8, team),
				new Mobility(team, 135)
			};
		}
	}
}
