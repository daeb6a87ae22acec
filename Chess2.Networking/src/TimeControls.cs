/*
 * Serializable game clock settings with two presets: live play, with a 25-minute start, a
 * 15-second increment and no tolerance for disconnects, and correspondence play, counted in days,
 * where disconnects are allowed.
 */
using System;

namespace Chess2.Networking {
    [Serializable]
    public class TimeControls {
        public TimeSpan ArmySelect;
        public TimeSpan Initial;
        public TimeSpan Increment;
        public TimeSpan Max;
        public bool DisconnectOk;

        public static TimeControls Live() {
            TimeControls result = new TimeControls();
            result.ArmySelect = TimeSpan.FromSeconds(35);
            result.Initial = TimeSpan.FromMinutes(25);
            result.Increment = TimeSpan.FromSeconds(15);
            // TimeSpan.MaxValue leaves the live Max effectively unbounded.
            result.Max = TimeSpan.MaxValue;
            result.DisconnectOk = false;
            return result;
        }

        public static TimeControls Correspondence() {
            TimeControls result = new TimeControls();
            result.ArmySelect = TimeSpan.FromDays(3);
            result.Initial = TimeSpan.FromDays(11);
            // Initial, Increment and Max all share the same 11-day value, unlike Live, where Max
            // is unbounded.
            result.Increment = TimeSpan.FromDays(11);
            result.Max = TimeSpan.FromDays(11);
            result.DisconnectOk = true;
            return result;
        }
    }
}
