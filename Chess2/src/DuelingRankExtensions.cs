/*
 * Dueling rank rules covering which pieces may be dueled and what a duel costs.
 */
namespace Chess2 {
	public static class DuelingRankExtensions {
		public static bool CanInitiateDuel(this DuelingRank self, DuelingRank other) {
			return other != DuelingRank.DiplomaticImmunity;
		}

		public static int StoneCost(this DuelingRank self, DuelingRank other) {
			return self < other? 1 : 0;
		}
	}
}
