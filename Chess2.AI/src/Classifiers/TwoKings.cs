/*
 * Builds the TwoKings army's scoring features: rook, bishop, knight and pawn counters with no
 * queen counter, plus mobility.
 */
using Chess2.AI.Classifiers;
using System.Collections.Generic;

namespace Chess2.AI.Classifiers {
	public class TwoKings {
		public static ICollection<Classifier> Get(Game game, Color team){
			return new List<Classifier> {
				new PieceCounter(typeof(Rook), 2, team),
				new PieceCounter(typeof(Bishop), 2, team),
				new PieceCounter(typeof(Knight), 2, team),
				new PieceCounter(typeof(Pawn), 8, team),
				new Mobility(team, 35)
			};
		}
	}
}
