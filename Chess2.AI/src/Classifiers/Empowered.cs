/*
 * Builds the Empowered army's scoring features: counters for each empowered piece type at its
 * starting number, and a mobility classifier built with 45 instead of 35.
 */
using Chess2.AI.Classifiers;
using System.Collections.Generic;

namespace Chess2.AI.Classifiers {
	public class Empowered {
		public static ICollection<Classifier> Get(Game game, Color team){
			return new List<Classifier> {
				new PieceCounter(typeof(EmpoweredQueen), 1, team),
				new PieceCounter(typeof(EmpoweredRook), 2, team),
				new PieceCounter(typeof(EmpoweredBishop), 2, team),
				new PieceCounter(typeof(EmpoweredKnight), 2, team),
				new PieceCounter(typeof(Pawn), 8, team),
				new Mobility(team, 45)
			};
		}
	}
}
