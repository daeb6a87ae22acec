/*
 * Holds a fixed stone count that one player commits to a duel.
 */
using System;

namespace Chess2 {
	[Serializable]
	public class Bid {
		public readonly int Stones;
		public Bid(int stones) {
			Stones = stones;
		}
	}
}
