/*
 * Provides a rook that remembers whether it has moved. Each of its ordinary moves is wrapped in a
 * NoCastlingMove that sets HasMoved, and CastlingKing reads that flag to decide whether this rook
 * may castle.
 */
using System;
using System.Collections.Generic;

namespace Chess2
{
    [Serializable]
    public class CastlingRook : Rook, ICastlingPiece
    {
        public CastlingRook(Player owner)
            : base(owner)
        {
        }

        public bool HasMoved
        {
            get;
            set;
        }

        public override IEnumerable<Move> Moves(Situation situation, Square me)
        {
            foreach (Move move in base.Moves(situation, me))
            {
                yield return new NoCastlingMove(move, me);
            }
        }
    }
}
