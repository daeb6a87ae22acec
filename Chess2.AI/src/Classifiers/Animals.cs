/*
 * Builds the Animals army's scoring features for one team: a piece counter for each army piece
 * type, scaled to its starting number, and a mobility classifier.
 */
using Chess2.AI.Classifiers;
using System.Collections.Generic;

namespace Chess2.AI.Classifiers {
	public class Animals {
		public static ICollection<Chess2.AI.Classifier> Get(Game game, Chess2.Color team){
			return new List<Chess2.AI.Classifier> {
				new PieceCounter(typeof(JungleQueen), 1, team),
				new PieceCounter(typeof(Elephant), 2, team),
				new PieceCounter(typeof(Tiger), 2, team),
				new PieceCounter(typeof(WildHorse), 2, team),
				new PieceCounter(typeof(Pawn), 8, team),
				new Mobility(team, 35)
			};
		}
	}
}
