using System;
using System.Linq;
using WeltaVan;

namespace Chess2.AI.Classifiers {
	public class MidlineProtection : ClassifierBase, Classifier {
		//these coordinates don't actually have to be squares which appear on the board
		//the important thing is that they are in one-one correspondence with the king threat paths
		private readonly static Square[] MidlineSquares =
			Board.Ray(new Square(-1,4), new SquareDelta(1,0)).Concat(
					Board.Ray(new Square(-1,3), new SquareDelta(1,0))
				).ToArray();
		/// <summary>
		/// Each entry lists the midline indices that must be safe for that king path to count as
		/// protected.
		/// </summary>
		private readonly static int[][] Paths = {
				new[]{8,9},//col 1 reverse/forward
				new[]{8,9,10},//col 2 reverse
				new[]{9,10,11},//column 2 forward
				new[]{10,11,12},//column 3 reverse
				new[]{11,12,13},//column 3 forward
				new[]{12,13,14},//column 4 reverse
				new[]{13,14,15},//column 4 forward
				new[]{14,15}//column 5 reverse
			};

		/// <summary>
		/// 22 is the total number of indices across all Paths entries (2+3*6+2).
		/// </summary>
		public MidlineProtection(Color team)
			: base(team, 22) {}

		/// <summary>
		/// Starts at 22 and subtracts one for each safe element on a safe path, so a higher count
		/// means less protection.
		/// </summary>
		public override int Count(Game game) {
			var opponentArmy = game.Situation.Matchup.Team(Team.Opponent()).Army;
			// A midline index is threatened if its square holds a GhostRook or the opposing army
			// can reach it with a king threat.
			var isUnderThreat = new DefaultDict<int, bool>(index => {
				var square = MidlineSquares[index];
				var squareHoldsGhost =
					(game.Situation.Position.GetPiece(square) as GhostRook) != null;
				var pathIsUnsafe = opponentArmy.KingThreat(square, game.Situation, Team.Opponent());
				return squareHoldsGhost || pathIsUnsafe;
			});
			
			int count = 22;
			// Path index i also names midline square i, and the path is only checked when that
			// square itself is safe.
			foreach(var index in Sequences.Count(Paths.Length)) {
				if(!isUnderThreat[index]) {
					foreach(var element in Paths[index]) {
						if(!isUnderThreat[element]) {
							count--;
						}
					}
				}
			}
			return count;
		}
	}
}
