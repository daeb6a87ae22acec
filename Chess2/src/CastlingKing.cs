/*
 * Provides a king that can castle and remembers whether it has moved. Moves yields the ordinary
 * king moves followed by any castling moves, and wraps each one in a NoCastlingMove, so resolving
 * any of them sets HasMoved on the piece at the king's square. Castling candidates are the a- and
 * h-file corners of the team's home rank. A corner counts only if it holds an unmoved
 * CastlingRook, and a Castle is then built to compute the destination squares and an IsValid flag.
 * Privileges returns only the castling moves.
 */
using System;
using System.Collections.Generic;
using WeltaVan;

namespace Chess2
{
  [Serializable]
  public class CastlingKing : King, ICastlingPiece
  {
    public CastlingKing(Player owner)
        : base(owner)
    {
    }

    /// <summary>
    /// Set true by NoCastlingMove.Resolve whenever a move by this king resolves, and reset to its
    /// prior value when that move's undo action runs; while true, CastlingMoves yields nothing.
    /// </summary>
    public bool HasMoved
    {
        get;
        set;
    }

    public override IEnumerable<Move> Moves(Situation situation, Square me)
    {
        // Castling moves are wrapped too, so after castling the king is marked as moved and cannot
        // castle again.
        foreach (Move move in moves(situation, me))
        {
            yield return new NoCastlingMove(move, me);
        }
    }

    private IEnumerable<Move> moves(Situation situation, Square me)
    {
        foreach (Move move in base.Moves(situation, me))
        {
            yield return move;
        }
        foreach (Move castlingMove in CastlingMoves(situation, me))
        {
            yield return castlingMove;
        }
    }
    
    protected IEnumerable<Move> CastlingMoves(Situation situation, Square me)
    {
        if (HasMoved)
        {
            yield break;
        }
        // The home rank is One for every team except Dark, which uses Eight.
        Rank startRank = Rank.One;
        if (Team == Color.Dark)
        {
            startRank = Rank.Eight;
        }
        // Only the two corner squares are tried. The `as` cast gives null for an empty square or
        // any piece that is not a CastlingRook, and both cases are skipped.
        Square[] potentialClassicCastlingRooks = new Square[2]
        {
            new Square(startRank, File.a),
            new Square(startRank, File.h)
        };
        foreach (Square rookSquare in potentialClassicCastlingRooks)
        {
            CastlingRook castlingRook = situation.Position.GetPiece(rookSquare) as CastlingRook;
            if ((castlingRook != null) && !castlingRook.HasMoved)
            {
                Move castlingMove = CastlingMove(me, rookSquare, situation);
                if (castlingMove != null)
                {
                    yield return castlingMove;
                }
            }
        }
    }
    
    private Move CastlingMove(Square me, Square rookSquare, Situation situation)
    {
        if (HasMoved)
        {
            return null;
        }
        Castle result = new Castle(this, me, rookSquare, situation);
        if (result.IsValid)
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// These castling moves are returned as they are, not wrapped in NoCastlingMove.
    /// </summary>
    public override IEnumerable<Move> Privileges(Situation state, Square at)
    {
        return CastlingMoves(state, at);
    }

    [Serializable]
    private class Castle : Move
    {
        public readonly Square KingSrc;
        public readonly Square KingDst;
        public readonly Square RookSrc;
        public readonly Square RookDst;
        /// <summary>
        /// Stays false whenever the constructor returns early, so the default KingDst and RookDst
        /// of an early return are never used by CastlingMove.
        /// </summary>
        public readonly bool IsValid;

        public override Square RepresentativeSquare()
        {
            return KingDst;
        }

        public override string Notation()
        {
            if (IsKingSide())
            {
                return "0-0";
            }
            return "0-0-0";
        }

        /// <summary>
        /// The side depends only on the rook's file: h is king side, and any other file counts as
        /// queen side.
        /// </summary>
        public bool IsKingSide()
        {
            return RookSrc.File == File.h;
        }

        public bool IsQueenSide()
        {
            return !IsKingSide();
        }

        public Castle(CastlingKing owner, Square kingSrc, Square rookSrc, Situation situation)
        {
            Board board = situation.Position;
            RookSrc = rookSrc;
            KingSrc = kingSrc;
            // For example, a rook on h1 gives king g1 and rook f1, and a rook on a8 gives king c8
            // and rook d8. Any other file or rank returns early, leaving IsValid false.
            switch (RookSrc.Rank)
            {
                case Rank.One:
                    File file = RookSrc.File;
                    if (file == File.h)
                    {
                        KingDst = new Square(Rank.One, File.g);
                        RookDst = new Square(Rank.One, File.f);
                    }
                    else if (file == File.a)
                    {
                        KingDst = new Square(Rank.One, File.c);
                        RookDst = new Square(Rank.One, File.d);
                    }
                    else
                    {
                        return;
                    }
                    break;
                case Rank.Eight:
                    if (RookSrc.File == File.h)
                    {
                        KingDst = new Square(Rank.Eight, File.g);
                        RookDst = new Square(Rank.Eight, File.f);
                    }
                    else if (RookSrc.File == File.a)
                    {
                      KingDst = new Square(Rank.Eight, File.c);
                      RookDst = new Square(Rank.Eight, File.d);
                    }
                    else
                    {
                        return;
                    }

                    break;
                default:
                    return;
            }
            // On the queen side the rook also crosses the b-file square, so that square must be
            // empty. The c and d squares are covered below by the KingDst and RookDst checks.
            if (IsQueenSide() && (board.GetPiece(new Square(KingSrc.Rank, File.b)) != null))
            {
                return;
            }
            // Both destinations must be empty, and the opponent's army must threaten neither
            // RookDst, the square the king passes over, nor the king's starting square.
            Player opponent = situation.Matchup.Team(ColorExtensions.Opponent(owner.Team));
                    IsValid = ((board.GetPiece(KingDst) == null) &&
                        (board.GetPiece(RookDst) == null) &&
                        !opponent.Army.KingThreat(RookDst, situation, owner.Team) &&
                        !opponent.Army.KingThreat(KingSrc, situation, owner.Team));
        }

        public override Capture Resolve(Situation situation, Undo undo)
        {
            // The king moves first, then the rook, both on the same undo, so undoing the castle
            // reverts both. A Teleport never captures, so a non-null result is treated as an
            // error.
            if ((Teleport.New(KingSrc, KingDst).Resolve(situation, undo) != null))
            {
                throw new LudemeException("Teleport should return null");
            }
            if ((Teleport.New(RookSrc, RookDst).Resolve(situation, undo) != null))
            {
                throw new LudemeException("Teleport should return null");
            }
            return null;
        }
    }
  }
}
