/*
 * Builds the Classic army's scoring features for one team: counters for queen, castling rooks,
 * bishops, knights and pawns at their starting numbers, plus mobility.
 */
using Chess2.AI.Classifiers;
using System.Collections.Generic;

namespace Chess2.AI.Classifiers {
	public class Classic {
		public static ICollection<Classifier> Get(Game game, Color team){
			return new List<Classifier> {
				new PieceCounter(typeof(Queen), 1, team),
				new PieceCounter(typeof(CastlingRook), 2, team),
				new PieceCounter(typeof(Bishop), 2, team),
				new PieceCounter(typeof(Knight), 2, team),
				new PieceCounter(typeof(Pawn), 8, team),
				new Mobility(team, 35)
			};
		}
	}
}
