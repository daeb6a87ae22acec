/*
 * Builds an army whose king and rook are the castling-aware variants; every other piece keeps
 * Army's version.
 */
using System;

namespace Chess2
{
    [Serializable]
    public class Classic : Army
    {
        public override Piece King(Player owner)
        {
            return new CastlingKing(owner);
        }
        
        public override Piece Rook(Player owner)
        {
            return new CastlingRook(owner);
        }
    }
}
