/*
 * Keeps an 8 by 8 grid of pieces in which every placement and removal can push its own inverse
 * onto an undo stack. A side list of king squares lets kings be found without scanning the grid.
 * Static helpers enumerate squares and straight rays, and rays in each unit direction from every
 * square are built once and reused.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using WeltaVan;

namespace Chess2 {
	[Serializable]
	public class Board {
		public const int Dimensions = 8;

		public static readonly IEnumerable<SquareDelta> Horizontal = new[] {new SquareDelta(-1, 0), new SquareDelta(1, 0)};
		public static readonly IEnumerable<SquareDelta> Vertical = new[] {new SquareDelta(0, -1), new SquareDelta(0, 1)};
		public static readonly IEnumerable<SquareDelta> Orthogonal = Vertical.Concat(Horizontal).ToArray();
		public static readonly IEnumerable<SquareDelta> Diagonal = new[] {new SquareDelta(-1, 1), new SquareDelta(1, 1), new SquareDelta(-1, -1), new SquareDelta(1, -1)};
		public static readonly IEnumerable<SquareDelta> Surrounding = Orthogonal.Concat(Diagonal).ToArray();

		protected readonly Grid<Square, Piece> Squares = new Grid<Square, Piece>(new Dimensions2D(Dimensions, Dimensions));
		/// <summary>
		/// Squares that currently hold a King, kept in step by AddPiece and RemovePiece, so Kings
		/// never scans all 64 squares.
		/// </summary>
		private readonly List<Square> KingSpots = new List<Square>();

		public void AddPiece(Piece what, Square where, Undo undo) {
			Squares.Set(what, where);
			if (what is King) KingSpots.Add(where);

			// The inverse is recorded with a null undo so that running it does not push further
			// undo entries.
			if (undo != null) undo.Push(() => RemovePiece(where, null));
		}

		public Piece RemovePiece(Square where, Undo undo) {
			var what = Squares.Get(where);

			Squares.Set(null, where);
			if (what is King) KingSpots.Remove(where);

			if (undo != null) undo.Push(() => AddPiece(what, where, null));
			return what;
		}

		public void Clear(Undo undo) {
			foreach (var square in All()) {
				if (GetPiece(square) != null) RemovePiece(square, undo);
			}
		}

		public Piece GetPiece(Square where) {
			return Squares.Get(where);
		}

		public IEnumerable<Square> Kings(Color team) {
			return KingSpots.Select(s => new {s, k=GetPiece(s)}).Where(a => a.k.Team == team).Select(a => a.s);
		}

		public static bool Contains(Square position) {
			// Valid coordinates run from 0 to 7 on both axes.
			return position.X > -1 && position.Y > -1 && position.X < Dimensions && position.Y < Dimensions;
		}

		/// <summary>
		/// Yields row by row because y is the outer loop, so (7,0) comes before (0,1).
		/// </summary>
		public static IEnumerable<Square> All() {
			for (var y = 0; y < Dimensions; y +=1) {
				for (var x = 0; x < Dimensions;  x+=1) {
					yield return new Square(x, y);
				}
			}
		}

		public IEnumerable<Square> Row(int y) {
			for (var x = 0; x < Dimensions;  x+=1) {
				yield return new Square(x, y);
			}
		}

		
		/// <summary>
		/// Excludes the start square and stops at the edge; from (5,5) with delta (1,1) it yields
		/// (6,6) and then (7,7).
		/// </summary>
		public static IEnumerable<Square> Ray(Square start, SquareDelta delta) {
			while (true) {
				start += delta;
				if (!Contains(start)) break;
				yield return start;
			}
		}

		/// <summary>
		/// This field must stay below Surrounding because static initialisers run in textual order
		/// and CacheRays reads Surrounding.
		/// </summary>
		protected static IEnumerable<Square>[,,,] Rays = CacheRays();

		protected static IEnumerable<Square>[,,,] CacheRays() {
			// The last two indexes are Dx+1 and Dy+1, so only unit steps fit and the (0,0) slot
			// stays null.
			var rays = new IEnumerable<Square>[Dimensions,Dimensions,3,3];

			foreach (var start in All()) {
				foreach (var delta in Surrounding) {
					var stepsToPiece = Ray(start, delta).ToArray();
					rays[start.X, start.Y, delta.Dx+1, delta.Dy+1] = stepsToPiece;
				}
			}

			return rays;
		}

		/// <summary>
		/// Delta must be a unit step; walks the cached ray and yields the first occupied square
		/// before stopping, so the blocking square is included.
		/// </summary>
		public IEnumerable<Square> RayToFirstPeice(Square start, SquareDelta delta) {
			foreach (var step in Rays[start.X, start.Y, delta.Dx+1, delta.Dy+1]) {
				yield return step;
				if (GetPiece(step) != null) break;
			}
		}

		public IEnumerable<Pair<Square, Piece>> PiecesOwnedBy(Color team) {
			return Pieces().Where(pair => pair.Value.Team == team);
		}

		public IEnumerable<Pair<Square, Piece>> Pieces() {
			return All()
				.Select(square => new {square, piece=GetPiece(square)})
				.Where(a => a.piece != null)
				.Select(a => new Pair<Square, Piece>(a.square, a.piece));
		}
	}

	public static class ColorExtensions {
		public static Color Opponent(this Color color) {
			// Maps underlying value 0 to 1 and value 1 to 0.
			return (Color) (((int)color+1) % 2);
		}
	}

	public static class FileExtensions {
		public static string Notation(this File self) {
			return self.ToString();
		}
	}

	public static class RankExtensions {
		public static string Notation(this Rank self) {
			// Ranks are zero-based, so value 0 prints as "1".
			return (((int)self) + 1).ToString();
		}
	}
}
