/*
 * Builds the Nemesis army's scoring features: counters for its queen, rooks, bishops, knights and
 * its own pawn type at their starting numbers, plus mobility.
 */
using Chess2.AI.Classifiers;
using System.Collections.Generic;

namespace Chess2.AI.Classifiers {
	public class Nemesis {
		public static ICollection<Classifier> Get(Game game, Color team){
			return new List<Classifier> {
				new PieceCounter(typeof(NemesisQueen), 1, team),
				new PieceCounter(typeof(Rook), 2, team),
				new PieceCounter(typeof(Bishop), 2, team),
				new PieceCounter(typeof(Knight), 2, team),
				new PieceCounter(typeof(NemesisPawn), 8, team),
				new Mobility(team, 35)
			};
		}
	}
}
