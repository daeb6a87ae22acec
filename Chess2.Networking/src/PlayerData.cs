/*
 * Serializable player profile: ranking, username and crown balance.
 */
using System;
using WeltaVan;

namespace Chess2.Networking {
    [Serializable]
    public class PlayerData {
        public Ranking Rank;
        public string Username;
        public int Crowns;
    }
}
