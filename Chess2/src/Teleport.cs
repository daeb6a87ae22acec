/*
 * Represents a piece moving from one square to another without capturing. Instances are shared per
 * (from, to) pair through a static cache, and their notation strings are cached the same way.
 * Resolve lifts the piece off From, places it on To, reports the move to the situation and resets
 * the counter after a pawn move. Undo is passed to every step so the whole move can be reverted,
 * and Resolve always returns null.
 */
using System;
using WeltaVan;

namespace Chess2
{
    [Serializable]
    internal class Teleport : Move
    {
        /// <summary>
        /// Indexed as [fromX, fromY, toX, toY] and filled lazily. Any coordinate must lie in 0 to
        /// Board.Dimensions - 1, or the lookup throws IndexOutOfRangeException.
        /// </summary>
        private static Teleport[, , ,] Cache = new Teleport[Board.Dimensions, Board.Dimensions, Board.Dimensions, Board.Dimensions];
        private static string[, , ,] NotationCache = new string[Board.Dimensions, Board.Dimensions, Board.Dimensions, Board.Dimensions];
        internal readonly Square From;
        internal readonly Square To;
        /// <summary>
        /// Protected so subclasses such as EnPassantable can build their own instances; other
        /// callers go through New and get the shared one.
        /// </summary>
        protected Teleport(Square from, Square to)
        {
            From = from;
            To = to;
        }
        
        public static Teleport New(Square from, Square to)
        {
            Teleport cached = Cache[from.X, from.Y, to.X, to.Y];
            if (cached == null)
            {
                // The assignment stores the new instance and also returns it.
                return Cache[from.X, from.Y, to.X, to.Y] = new Teleport(from, to);
            }
            return cached;
        }
        
        public override Square RepresentativeSquare()
        {
            return To;
        }
        
        public override string Notation()
        {
            string value = NotationCache[From.X, From.Y, To.X, To.Y];
            if (value == null)
            {
                // FormatX is given From and To, and the result is kept for later calls with the
                // same pair.
                NotationCache[From.X, From.Y, To.X, To.Y] = value = "{0}-{1}".FormatX(From, To);
            }
            return value;
        }
        
        public override Capture Resolve(Situation situation, Undo undo)
        {
            Board board = situation.Position;
            Piece movee = board.RemovePiece(From, undo);
            board.AddPiece(movee, To, undo);
            situation.MovedPiece(movee, From, To, undo);
            if (movee is Pawn)
            {
                // Any piece that is a Pawn, including a subclass, resets the counter, and the
                // reset is recorded on the same undo.
                situation.Counter.Reset(undo);
            }
            return null;
        }
    }
}
