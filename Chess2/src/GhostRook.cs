/*
 * Defines a rook that threatens nothing, can neither capture nor be captured, never counts toward
 * a king threat, and moves by teleporting to any empty square on the board.
 */
using System.Collections.Generic;
using System.Linq;

namespace Chess2
{
  /// <summary>
  /// Rook: teleport into place
  /// </summary>
  public class GhostRook : Rook
  {
    public GhostRook(Player owner) : base(owner)
    {
    }

    public override IEnumerable<Square> Threats(Board board, Square me)
    {
      yield break;
    }

    public override string NiceName()
    {
      return "Ghost";
    }

    public override IEnumerable<Move> Moves(Situation situation, Square me)
    {
      foreach (var square in Board.All())
      {
        // Only empty squares are targets, since a ghost cannot capture; its own occupied square is
        // skipped this way too.
        if (situation.Position.GetPiece(square) != null) continue;
        yield return Teleport.New(me, square);
      }
    }

    protected override bool CanCapture(Situation situation, Piece defender, Square from, Square to)
    {
      return false;
    }
    
    protected override bool IsCapturableBy(Situation situation, Piece attacker, Square from, Square to)
    {
      return false;
    }

    internal override bool ReverseKingThreat(Square king, Square me, Situation situation)
    {
      return false;
    }
  }
}
