/*
 * Models a capturing move: the piece on the destination is removed, then the mover is relocated as
 * a plain teleport, with instances and notation strings memoized per from/to coordinate pair.
 */
using System;
using WeltaVan;

namespace Chess2
{
	[Serializable]
	class Attack : Teleport
	{
		private static Attack[,,,] Cache = new Attack[Board.Dimensions, Board.Dimensions, Board.Dimensions, Board.Dimensions];
		private static string[,,,] NotationCache = new string[Board.Dimensions, Board.Dimensions, Board.Dimensions, Board.Dimensions];
		
		protected Attack(Square from, Square to) : base(from, to) { }

		public static Attack New(Square from, Square to)
		{
			// Coordinates index the cache directly, so each must lie in 0..Board.Dimensions-1.
			Attack a = Cache[from.X, from.Y, to.X, to.Y];
			if (a == null)
				Cache[from.X, from.Y, to.X, to.Y] = a = new Attack(from, to);
			return a;
		}

		public override string Notation()
		{
			string s = NotationCache[From.X, From.Y, To.X, To.Y];
			if (s == null)
				NotationCache[From.X, From.Y, To.X, To.Y] = s = "{0}x{1}".FormatX(From, To);
			return s;
		}

		public override Capture Resolve(Situation situation, Undo undo)
		{
			Board board = situation.Position;
			Piece target = board.RemovePiece(To, undo);
			// Removing the target first leaves To empty, so the base move capturing anything is
			// treated as an error.
			if (base.Resolve(situation, undo) != null)
				throw new LudemeException("Expected Teleport to not capture");
			situation.Counter.Reset(undo);
			// After the base move, the piece on To is the mover.
			return new Capture(board.GetPiece(To), target, To);
		}
	}
}
