/*
 * Serializable opening setup of a game: each side's account and Army, plus the rules version.
 */
using System;

namespace Chess2.Networking {
    [Serializable]
    public class GameStart {
        public string LightAccount;
        public string DarkAccount;
        public Army LightArmy;
        public Army DarkArmy;
        public RulesVersion Rules;
    }
}
