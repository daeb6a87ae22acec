/*
 * Serializable snapshot of correspondence games: a count of waiting games and three lists of
 * strings, each created empty, sorted by whose turn it is and by recent finishes.
 */
using System;
using System.Collections.Generic;

namespace Chess2.Networking {
    [Serializable]
    public class CorrespondenceUpdate {
        public int NumGamesWaiting;
        public List<string> YourTurn = new List<string>();
        public List<string> OpponentTurn = new List<string>();
        public List<string> RecentlyFinished = new List<string>();
    }
}
