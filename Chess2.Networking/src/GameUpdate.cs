/*
 * Serializable game state message: the start setup, result, update counter, an IntOrMove
 * selection, each side's remaining clock and a timestamp.
 */
using System;
using Chess2;

namespace Chess2.Networking {
    [Serializable]
    public class GameUpdate {
        public GameStart Start;
        public Result Result;
        public int UpdateCount;
        public IntOrMove Selection;
        public TimeSpan LightTime;
        public TimeSpan DarkTime;
        public DateTime When;
    }
}
