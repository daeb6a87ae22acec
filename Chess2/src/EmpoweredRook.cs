/*
 * Makes a rook whose threats and reverse king-threat test combine its own rook rules with those of
 * orthogonally adjacent friendly empowered pieces, each evaluated from this rook's square.
 */
using System.Collections.Generic;
using WeltaVan;

namespace Chess2
{
  public class EmpoweredRook : Rook, EmpoweredPiece
  {
    public EmpoweredRook(Player owner) : base(owner)
    {
    }

    public override IEnumerable<Square> Threats(Board board, Square me)
    {
      return this.EmpoweredThreats(board, me);
    }

    /// <summary>
    /// Exposes the plain Rook threats so the extension can call them for each piece without looping
    /// back into the overridden Threats.
    /// </summary>
    public IEnumerable<Square> BaseThreats(Board board, Square me)
    {
      return base.Threats(board, me);
    }

    public bool BaseReverseKingThreat(Square king, Square me, Situation situation)
    {
      return base.ReverseKingThreat(king, me, situation);
    }

    internal override bool ReverseKingThreat(Square king, Square me, Situation situation)
    {
      return this.EmpoweredReverseKingThreat(king, me, situation);
    }

    public override string NiceName()
    {
      return "Empowered Rook";
    }
  }
}
