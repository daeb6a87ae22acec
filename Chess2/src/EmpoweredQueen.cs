using System.Collections.Generic;
using WeltaVan;

namespace Chess2
{
  public class EmpoweredQueen : Queen
  {
    public EmpoweredQueen(Player owner) : base(owner)
    {
    }

    /// <summary>
    /// Only the eight surrounding squares on the board are threatened, however far a normal queen
    /// would reach.
    /// </summary>
    public override IEnumerable<Square> Threats(Board board, Square me)
    {
      foreach (var adjacent in Board.Surrounding)
      {
        var potential = me + adjacent;
        if (!Board.Contains(potential)) continue;
        // lets say empowered queens can only threaten adjacent friends/enemies
        // because friends have nothing to fear and enemies will just block the rest of it regardless
        // makes the implementation quite a bit less crazy
        yield return potential;
      }
    }

    internal override bool ReverseKingThreat(Square king, Square me, Situation situation)
    {
      // This matches Threats: the king is threatened only within one step each way, for example a
      // diff of (1, -1) but not (2, 0).
      var diff = king - me;
      return diff.Dy < 2 && diff.Dy > -2 && diff.Dx < 2 && diff.Dx > -2;
    }

    public override string NiceName()
    {
      return "Elegant Queen";
    }
  }
}
