/*
 * The Animals army swaps in its own knight, bishop, rook and queen (WildHorse, Tiger, Elephant,
 * JungleQueen) and keeps the default pawn and king. It overrides KingThreats to supply the squares
 * from which those pieces could reach a given square. Army.KingThreat then inspects the pieces
 * standing on those squares.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Chess2
{
    [Serializable]
    public class Animals : Army
    {
        public override Piece Knight(Player owner)
        {
            return new WildHorse(owner);
        }

        public override Piece Bishop(Player owner)
        {
            return new Tiger(owner);
        }

        public override Piece Rook(Player owner)
        {
            return new Elephant(owner);
        }

        public override Piece Queen(Player owner)
        {
            return new JungleQueen(owner);
        }

        /// <summary>
        /// The Tiger and WildHorse shapes come from the square itself. Along each file and rank,
        /// every square up to and including the first piece is yielded. Beyond that piece, only
        /// squares holding an Elephant are yielded, since an Elephant can rampage through pieces.
        /// </summary>
        protected override IEnumerable<Square> KingThreats(Square at, Situation situation)
        {
            foreach (var direction in Board.Orthogonal)
            {
                foreach (var piece in new Piece[] {new Animals().Bishop(situation.Round.Attacker), new Animals().Knight(situation.Round.Attacker)})
                {
                    foreach (var threat in piece.Threats(situation.Position, at))
                    {
                        yield return threat;
                    }
                }
                var at_ = at;
                var seenPiece = false;
                // Before the first piece is seen, the walk is bounded only by the board edge.
                // Afterwards it stops once i exceeds 3, so at most four steps out.
                for (var i = 0; !seenPiece || i <= 3; i++)
                {
                    at_ += direction;
                    if (!Board.Contains(at_))
                    {
                        break;
                    }
                    var piece = situation.Position.GetPiece(at_);
                    var start = !seenPiece || piece is Elephant;
                    if (piece != null)
                    {
                        seenPiece = true;
                    }
                    if (start)
                    {
                        yield return at_;
                    }
                }
            }
        }
    }
}
