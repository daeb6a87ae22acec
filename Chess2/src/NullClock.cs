/*
 * A clock that never counts time: it only tracks, with undo, whether it was started, and it always
 * reports zero time remaining.
 */
using System;
using WeltaVan;

namespace Chess2 {
	[Serializable]
	internal class NullClock : Clock {
		bool Started;

		void SetStarted(bool newValue, Undo undo) {
			if (undo != null) {
				var oldValue = Started;
				undo.Push(() => Started = oldValue);
			}
			Started = newValue;
		}

		protected override void _Start(DateTime at, Undo undo) {
			SetStarted(true, undo);
		}

		protected override void _Stop(DateTime at, Undo undo) {
			SetStarted(false, undo);
		}

		protected override TimeSpan _TimeRemaining(DateTime at) {
			return TimeSpan.Zero;
		}

		public override bool IsRunning() {
			return Started;
		}
	}
}
