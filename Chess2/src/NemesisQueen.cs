/*
 * Queen that can only capture kings and can only be captured by kings, on top of whatever the base
 * Queen capture rules already require.
 */
using System.Linq;
using WeltaVan;

namespace Chess2
{
  public class NemesisQueen : Queen
  {
    public NemesisQueen(Player owner) : base(owner)
    {
    }

    protected override bool IsCapturableBy(Situation situation, Piece attacker, Square from, Square to)
    {
      return base.IsCapturableBy(situation, attacker, from, to) && attacker is King;
    }

    protected override bool CanCapture(Situation situation, Piece defender, Square from, Square to)
    {
      return base.CanCapture(situation, defender, from, to) && defender is King;
    }

    public override string NiceName()
    {
      return "Nemesis";
    }
  }
}
