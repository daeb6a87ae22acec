/*
 * Serializable game summary: each side's account and army as strings, the time to move, the result
 * and the time controls.
 */
using System;

namespace Chess2.Networking {
    [Serializable]
    public class GameInfo {
        public string LightAccount;
        public string DarkAccount;
        public string LightArmy;
        public string DarkArmy;
        public TimeSpan TimeToMove;
        public Result Result;
        public TimeControls TimeControls;
    }
}
