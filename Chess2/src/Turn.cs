using System.Collections.Generic;
using System.Linq;
using WeltaVan;

namespace Chess2
{
  /// <summary>
  /// Turn controls which pieces may move
  /// </summary>
  [System.Serializable]
  public class Turn
  {
    /// <summary>
    /// All PseudoLegalMoves for the specified situation.
    /// A pseudo-legal move is allowed (pseudo - a fake or unintentional) move is any
    /// that obeys the rules for the piece's movement, regardless of whether checks are obeyed.
    /// </summary>
    public virtual IEnumerable<Move> PseudoLegalMoves(Situation current)
    {
      // All of the attacker's pieces are included; the per-piece overload then decides which of
      // them may actually move on this turn.
      foreach (var piece in current.Position.PiecesOwnedBy(current.Round.Attacker.Color))
      {
        foreach (var move in PseudoLegalMoves(current, piece.Value, piece.Key))
        {
          yield return move;
        }
      }
    }
    
    /// <summary>
    /// See PseudoLegalMoves, but for one piece instead of all pieces
    /// </summary>
    public virtual IEnumerable<Move> PseudoLegalMoves(Situation current, Piece piece, Square position)
    {
      // Pieces of the side not on move produce no moves.
      if (piece.Team != current.Round.Attacker.Color) return new Move[0];
      return piece.Moves(current, position);
    }
    
    /// <summary>
    /// All legal moves for the specified situation
    /// </summary>
    public IEnumerable<Move> LegalMoves(Situation current, IEnumerable<Move> pseudoLegalMoves, bool allowCaptureOwnKing = true)
    {
      // NOTE: important to perform rule check on each individual participating piece
      // rather than only the King.
      // Otherwise it's impossible to expand a piece's movement rules or apply checks with mutators,
      // which is core to the product
      if (!current.EnableChecks) return pseudoLegalMoves;
      // Every piece's capture chain has to be resolved before the check test, so mutated movement
      // and captures are respected.
      return LegalMovesFilter(current, pseudoLegalMoves, allowCaptureOwnKing);
    }

    IEnumerable<Move> LegalMovesFilter(Situation current, IEnumerable<Move> pseudoLegalMoves, bool allowCaptureOwnKing)
    {
      foreach (var move in pseudoLegalMoves)
      {
        // Each candidate move is played onto the live position and then undone, so the position is
        // always restored before the next move or the next yield.
        var undo = new Undo();
        var resolving = move;
        var capturedOwnKing = false;
        // Follow-up captures, like a whirlwind chain, resolve in order until a step returns no
        // capture.
        while (resolving != null)
        {
          var capture = resolving.Resolve(current, undo);
          if (capture == null) break;
          // A chain that takes its own king is rejected before the check test when
          // allowCaptureOwnKing is false.
          capturedOwnKing = capturedOwnKing || (capture.Defender is King && capture.Attacker.Team == capture.Defender.Team);
          resolving = capture.FollowUp;
        }

        if (capturedOwnKing && !allowCaptureOwnKing)
        {
          undo.Resolve();
          continue;
        }

        // The check test runs on the position after the move, before undo puts it back.
        var isLegal = Legal(current);
        undo.Resolve();
        if (isLegal)
        {
          yield return move;
        }
      }
    }

    public IEnumerable<PromotionRank> LegalPromotions(Situation current, Square at)
    {
      var promotions = current.Round.Attacker.Army.Promotions();
      // With checks off, every promotion the army offers is allowed.
      if (!current.EnableChecks) return promotions;
      return LegalPromotionsFilter(current, at, promotions);
    }

    IEnumerable<PromotionRank> LegalPromotionsFilter(Situation current, Square at, IEnumerable<PromotionRank> promotions)
    {
      foreach (var promotion in promotions)
      {
        var undo = new Undo();
        // Each promotion is applied on the live position, tested for check, then undone.
        promotion.Resolve(current, at, undo);
        var isLegal = Legal(current);
        undo.Resolve();
        if (isLegal)
        {
          yield return promotion;
        }
      }
    }

    public IEnumerable<Move> LegalMoves(Situation current, Piece piece, Square position)
    {
      return LegalMoves(current, PseudoLegalMoves(current, piece, position));
    }

    public IEnumerable<Move> LegalMoves(Situation current, bool allowCaptureOwnKing = true)
    {
      return LegalMoves(current, PseudoLegalMoves(current), allowCaptureOwnKing);
    }

    /// <summary>
    /// Special-case for do-move dialog, to get the first player's allowed moves
    /// but without any interference from later turns (if first player has multiple)
    /// </summary>
    /// <param name="doWhat">The action to perform getting the moves.</param>
    public static T LegalMovesFirstTurn<T>(Situation current, Color team, System.Func<IEnumerable<Move>, T> doWhat, bool allowCaptureOwnKing = true)
    {
      using (var defer = new Defer())
      {
        // must restore the round and turn because we may have ignored turns in our enumeration
        // this restoration would otherwise normally happen in SelectMove
        var restoreRound = current.Round;
        var restoreTurn = current.Turn;
        defer.Add(() =>
        {
          current.Round = restoreRound;
          current.Turn = restoreTurn;
        });

        // Round and Turn are swapped for the whole call so that turn gives the team's first turn;
        // the deferred action puts both back even if doWhat throws.
        current.Round = new Round(current.Matchup.Team(team), current.Matchup.Team(team).Opponent);
        current.Turn = current.Round.Attacker.Army.Turns().First();

        var moves = current.Turn.LegalMoves(current, allowCaptureOwnKing);
        // doWhat runs inside the using block because the moves are lazy and need the swapped round
        // while they are enumerated.
        return doWhat(moves);
      }
    }

    /// <summary>
    /// Special code-path for fantasy, since in FIDE we stop immediately when a checking situation is achieved.
    /// In fantasy, we can't. I suppose
    /// </summary>
    public bool Legal(Situation current)
    {
      // Any checking square against the attacker makes the position illegal.
      foreach (var _ in current.CheckingSquares(current.Round.Attacker))
      {
        return false;
      }

      return true;
    }
  }
}
