using System;

namespace Chess2.Networking {
    [Serializable]
    public class MatchMade {
        public string OpponentId;
        public string GameID;
    }
}
