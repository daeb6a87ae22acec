/*
 * Square is an immutable column-and-row pair. It parses and prints two-character notation and
 * lazily caches its text forms in static per-position arrays. It derives a light or dark color
 * from parity and shifts by a SquareDelta. Equality compares coordinates, while hashing goes
 * through the cached text.
 */
using System;
using WeltaVan;

namespace Chess2
{
    // Our board is abstractly represented as an 8x8 grid of squares
    [Serializable]

    public struct Square:
        IEquatable<Square>, ICell
    {

        /// The x coordinate, 0 is the left-most file, 7 is the right-most file
        private readonly int _x;
        /// The y coordinate, 0 is the bottom rank, 7 is the top rank
        private readonly int _y;

        public int X { get { return _x; } }
        public int Y { get { return _y; } }

        public Rank Rank { get { return (Rank)_y; } }
        public File File { get { return (File)_x; } }

        public Square(int x, int y) { _x = x; _y = y; }
        
        /// <summary>
        /// Takes rank before file but passes file as x, so rank value 2 with file value 0 gives x
        /// 0, y 2.
        /// </summary>
        public Square(Rank rank, File file) : this((int)file, (int)rank) {}
        // We store the letter first (e.g. a3).
        public Square(string notation) : this(notation[0].ToUpper() - 'A', int.Parse(notation[1].ToString()) - 1) {}


        public bool Equals(Square other)
        {
            return X == other.X && Y == other.Y;
        }


        private static string[,] StringCache = new string[Board.Dimensions, Board.Dimensions];
        public override string ToString()
        {
            // The text is built on the first call for a position and reused afterwards;
            // coordinates outside the cache arrays throw here.
            return (StringCache[_x, _y] ?? (StringCache[_x, _y] = "{0}{1}".FormatX(File, (int)Rank + 1)));
        }

        public override int GetHashCode()
        {
            // Equal coordinates give the same text, so this hash agrees with Equals.
            return ToString().GetHashCode();
        }

        private static string[,] NotationCache = new string[Board.Dimensions, Board.Dimensions];
        public string Notation()
        {
            // For x 2, y 4 this yields "C5".
            return NotationCache[_x, _y] ?? (NotationCache[_x, _y] = (char)('A' + X) + (Y + 1).ToString());
        }

        /// <summary>
        /// 9Y + X has the same parity as X + Y, so (0,0) is Light and (1,0) is Dark.
        /// </summary>
        public Color Color() { return ((Y * 8) + (X + Y)) % 2 == 0 ? Chess2.Color.Light : Chess2.Color.Dark; }

        public static Square operator +(Square source, SquareDelta dest)
        {
            return new Square(source.X + dest.Dx, source.Y + dest.Dy);
        }

        /// <summary>
        /// The result points from dest to source: (4,3) - (4,1) gives (0,2).
        /// </summary>
        public static SquareDelta operator -(Square source, Square dest)
        {
            return new SquareDelta(source.X - dest.X, source.Y - dest.Y);
        }

        public static Square operator -(Square source, SquareDelta negativeDest)
        {
            return new Square(source.X - negativeDest.Dx, source.Y - negativeDest.Dy);
        }
    }
}
