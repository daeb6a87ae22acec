/*
 * Holds one side's army, color, stone bag and clock; two players are equal only when they are the
 * same object.
 */
using System;

namespace Chess2
{
    public class Player : IEquatable<Player>
    {
        public Player Opponent;
        public Army Army;
        public Color Color;
        public StoneBag Stones = new StoneBag();
        public Clock Clock = new DummyClock();
        public bool Equals(Player other) => ReferenceEquals(this, other);

        /// <summary>
        /// The simulation copy keeps Army and Color, but gets a new empty stone bag and a
        /// NullClock, and leaves Opponent unset.
        /// </summary>
        public Player CopyForSim() => new Player
        {
            Army = Army,
            Color = Color,
            Stones = new StoneBag(),
            Clock = new NullClock(),
        };
    }
}
