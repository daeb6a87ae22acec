/*
 * Prices a duel from the two pieces' dueling ranks and settles it by comparing bids, reporting
 * outcomes through IDuelResolver.
 */
using System;
using WeltaVan;

namespace Chess2 {
	[Serializable]
	public class Duel {
		public readonly int StoneCost;
		public readonly Square At;

		public Duel(Capture capture) {
			StoneCost = capture.Defender.DuelingStrength()
				.StoneCost(capture.Attacker.DuelingStrength());
			At = capture.Battleground;
		}

		public void Resolve(IDuelResolver resolver, Situation situation, Bid Attacker, Bid Defender, Undo undo) {
			// Both bids are burned whoever wins, and StoneBag caps each at the bag's count.
			situation.Round.Defender.Stones.Destroy(Defender.Stones, undo);
			situation.Round.Attacker.Stones.Destroy(Attacker.Stones, undo);

			// Defender 2 against attacker 1 captures the attacker; 1 against 1 or 0 against 1 lets
			// the capture stand.
			if (Defender.Stones > Attacker.Stones) {
				resolver.CaptureAttacker();
			} else if (Defender.Stones == 0 && Attacker.Stones == 0) {
				resolver.CallBluff();
			}
		}

		public void Purchase(Situation situation, Undo undo) {
			situation.Round.Defender.Stones.Destroy(StoneCost, undo);
		}
		public int MaximumBid(Player player) {
			return Math.Min(2, player.Stones.Count);
		}
	}
}
