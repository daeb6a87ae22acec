/*
 * The WildHorse is a knight that may also capture pieces of its own side, because CanCaptureFriend
 * is overridden to return true.
 */
using System;

namespace Chess2
{
    [Serializable]
    public class WildHorse : Knight
    {
        public WildHorse(Player owner) : base(owner) {}

        protected override bool CanCaptureFriend(Situation situation)
        {
            return true;
        }

        public override string NiceName()
        {
            return "Wild Horse";
        }
    }
}
