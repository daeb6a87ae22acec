using System.Collections.Generic;
using System.Linq;

namespace Chess2
{
  static class EmpoweredPieceExtensions
  {
    /// <summary>
    /// Enumeration of Empowered pieces adjacent to ours, including ourself.
    ///
    /// As part of this enumeration, various functions in Piece or EmpoweredPiece are applied to each piece,
    /// overriding the behaviour.
    /// </summary>
    static IEnumerable<EmpoweredPiece> Empowerments(this EmpoweredPiece self, Board board, Square me)
    {
      // The piece's own base rules come first, so its normal threats and king threat are always
      // checked before any neighbour's.
      yield return self;  // ourself
      // Only one piece per type is yielded, so two adjacent empowered rooks add nothing to each
      // other and the recursion cannot loop.
      var visited = new List<System.Type>(3);
      visited.Add(self.GetType());

      // ourself cannot be empowered
      // so an Empowered piece cannot empower another Empowered piece of the same type
      // because that would be a no-op
      // and this is the cleanest way to prevent an infinite loop when Empowered
      // pieces of the same type are adjacent to on another

      foreach (var adjacent in Board.Orthogonal)
      {
        // Only the four orthogonal neighbours can lend their base behaviour; diagonal friends do
        // not count.
        var potential = me + adjacent;
        if (!Board.Contains(potential)) continue;
        var other = board.GetPiece(potential) as EmpoweredPiece;
        // Enemy empowered pieces are skipped, so empowerment only passes between team mates.
        if (other == null || other.Team != self.Team) continue;
        if (visited.Contains(other.GetType())) continue;
        visited.Add(other.GetType());
        yield return other;
      }
    }

    public static bool EmpoweredReverseKingThreat(this EmpoweredPiece self, Square king, Square me, Situation situation)
    {
      // The piece gives check if its own base rule or any adjacent friend's base rule, applied
      // from this square, reaches the king.
      foreach (var friend in self.Empowerments(situation.Position, me))
      {
        if (friend.BaseReverseKingThreat(king, me, situation)) return true;
      }

      return false;
    }

    public static IEnumerable<Square> EmpoweredThreats(this EmpoweredPiece self, Board board, Square me)
    {
      foreach (var friend in self.Empowerments(board, me))
      {
        // The same square can come back more than once when two sets of base rules overlap;
        // callers get duplicates as they are.
        foreach (var threat in friend.BaseThreats(board, me))
        {
          yield return threat;
        }
      }
    }
  }
}
