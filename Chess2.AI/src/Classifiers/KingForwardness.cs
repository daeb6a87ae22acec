/*
 * Scores how far a team's kings have advanced. Each king's row, mirrored for Dark so both sides
 * count from their own back row, indexes a points table, and the total is averaged with integer
 * division.
 */
using System;
using System.Linq;
using WeltaVan;

namespace Chess2.AI.Classifiers {
	internal class KingForwardness : ClassifierBase, Classifier {
		public KingForwardness(Color team) : base(team, 4) {}

		public override int Count(Game game) {
			int count = 0;
			
			var kingSquares = game.Situation.Position.Kings(Team);
			foreach(var square in kingSquares) {
				int y = square.Y;
				if(Team == Color.Dark) {
					// Mirrors the row, e.g. a Dark king on y=5 becomes 2 and earns 2 points.
					y = (y*(-1)) + 7;
				}
				var points = Lookup[y];
				count += points;
			}
			count /= kingSquares.Count();
			return count;
		}
		
		/// <summary>
		/// Points peak at 4 on the fifth row from home, which matches the base maximum of 4.
		/// </summary>
		readonly static int[] Lookup = {0,1,2,3,4,3,3,3};
	}
}
