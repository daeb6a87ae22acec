/*
 * Applies the reward the attacker picks after a called bluff: either the attacker gains one stone
 * or the defender loses one.
 */
namespace Chess2 {
	internal static class CallBluffRewardExtensions {
		public static void Resolve(this CallBluffReward reward, Situation situation, Undo undo) {
			switch (reward) {
			case CallBluffReward.GainStone:
				situation.Round.Attacker.Stones.Gain(null, undo);
				break;
			case CallBluffReward.RemoveStone:
				situation.Round.Defender.Stones.Destroy(1, undo);
				break;
			}
		}
	}
}
