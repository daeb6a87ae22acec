/*
 * Army fielding ghost rooks and reaper queens, with its own set of squares from which a king can
 * be threatened.
 */
using System.Collections.Generic;
using System.Linq;

namespace Chess2
{
  [System.Serializable]
  public class Reaper : Army
  {
    public override Piece Rook(Player owner)
    {
      return new GhostRook(owner);
    }

    public override Piece Queen(Player owner)
    {
      return new ReaperQueen(owner);
    }

    protected override IEnumerable<Square> KingThreats(Square at, Situation situation)
    {
      // Yields the squares a bishop and a knight of the attacking player would threaten from the
      // king's square, then its orthogonal neighbours on the board; duplicates are not removed.
      foreach (var piece in new Piece[] { new Classic().Bishop(situation.Round.Attacker), new Classic().Knight(situation.Round.Attacker) })
      {
        foreach (var threat in piece.Threats(situation.Position, at))
        {
          yield return threat;
        }
      }

      foreach (var adjacent in Board.Orthogonal)
      {
        var threat = at + adjacent;
        if (!Board.Contains(threat)) continue;
        yield return threat;
      }
    }
  }

}
