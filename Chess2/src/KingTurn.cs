/*
 * Adds a turn in which only warrior kings may move; any other piece yields no moves.
 */
using System.Collections.Generic;

namespace Chess2
{
  [System.Serializable]
  class KingTurn : Turn
  {
    public override IEnumerable<Move> PseudoLegalMoves(Situation current, Piece piece, Square position)
    {
      if (!(piece is WarriorKing)) return new Move[0];
      return base.PseudoLegalMoves(current, piece, position);
    }
  }
}
