/*
 * Holds a player's stone count, starting at 3 and capped at 6, with every change undoable; the
 * change callbacks fire only for changes made without an undo.
 */
using System;
using WeltaVan;

namespace Chess2 {
	[Serializable]
	public class StoneBag : IDeepCopyable<StoneBag> {
		public const int Max = 6;
		public const int Min = 0;

		public int Count { get; protected set; }

		public StoneBag() {
			Count = 3;
		}

		public void Gain(Square? where, Undo undo) {
			if (undo != null) {
				int previous = Count;
				undo.Push(() => Count = previous);
			}
			// Adds at most one stone, so a full bag of 6 stays at 6.
			var gained = Math.Min(Max - Count, 1);
			Count += gained;

			if (undo==null && gained.ToBool()) OnGained(where);
		}

		public  void Destroy(int count, Undo undo) {
			if (undo != null) {
				int previous = Count;
				undo.Push(() => Count = previous);
			}
			// Clamped to the stones held, so destroying 5 from 3 removes 3.
			count = Math.Min(count, Count);
			Count -= count;

			if (undo==null && count.ToBool()) OnDestroyed(count);
		}

		public Action<int> OnDestroyed = count => {};
		public Action<Square?> OnGained = where => {};

		public StoneBag DeepCopy() {
			return new StoneBag {
				Count = Count
			};
		}
	}
}
