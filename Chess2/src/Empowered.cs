/*
 * Builds an army whose queen, rook, bishop and knight are the empowered variants, while the king
 * and pawn keep whatever Army provides.
 */
using System;

namespace Chess2
{
    [Serializable]
    public class Empowered : Army
    {
        public override Piece Queen(Player owner)
        {
            return new EmpoweredQueen(owner);
        }
        
        public override Piece Rook(Player owner)
        {
            return new EmpoweredRook(owner);
        }
        
        public override Piece Bishop(Player owner)
        {
            return new EmpoweredBishop(owner);
        }
        
        public override Piece Knight(Player owner)
        {
            return new EmpoweredKnight(owner);
        }
    }
}
