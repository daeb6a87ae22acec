/*
 * Army whose pawns and queens are nemesis versions; other pieces come from the base Army.
 */
using WeltaVan;

namespace Chess2
{
  [System.Serializable]
  public class Nemesis : Army
  {
    public override Piece Pawn(Player owner) { return new NemesisPawn(owner); }
    public override Piece Queen(Player owner) { return new NemesisQueen(owner); }
  }
}
