/*
 * Army with warrior kings in place of both queen and king, an extra KingTurn after the base turns,
 * and promotion limited to knight, bishop or rook.
 */
using System.Collections.Generic;

namespace Chess2
{
  [System.Serializable]
  public class TwoKings : Army
  {
    public override IEnumerable<Turn> Turns()
    {
      foreach (var turn in base.Turns()) yield return turn;
      yield return new KingTurn();
    }

    public override Piece Queen(Player owner) { return new WarriorKing(owner); }
    public override Piece King(Player owner) { return new WarriorKing(owner); }

    public override IEnumerable<PromotionRank> Promotions()
    {
      yield return PromotionRank.KNIGHT;
      yield return PromotionRank.BISHOP;
      yield return PromotionRank.ROOK;
    }
  }
}
