/*
 * Counts the stones a team holds, scaled so StoneBag.Max stones scores +1 and none -1.
 */
using WeltaVan;

namespace Chess2.AI.Classifiers {
	public class Stones : ClassifierBase, Classifier {
		public Stones(Color team)
			: base(team, StoneBag.Max) {}

		public override int Count(Game game) {
			return game.Situation.Matchup.Team(Team).Stones.Count;
		}
	}
}
