/*
 * Writes a Situation out as a FEN2 string. The piece placement is built rank by rank from the top
 * down. The side to move, en passant square and counters are copied from the situation, and
 * castling is always written as "-".
 */
using WeltaVan;
using System;
using System.Linq;
using System.Text;

namespace Chess2 {

    using static StringExtensions;

    public static class FENExtension {
        private static String PiecePlacement(Situation situation){
            // Walks the files of one rank and counts consecutive empty squares. The count is
            // written just before the next piece and once more at the end of the rank. For
            // example, two empties, a light N piece, then three empties gives "2N3".
            Func<Rank, string> rankNotation = (Rank rank) => {
                var rankBuilder = new StringBuilder();
                var empties = 0;
                foreach(var file in EnumExtensions.GetValues<File>()){
                    var piece = situation.Position.GetPiece(new Square(rank, file));
                    if(piece == null){
                        empties++;
                        continue;
                    }
                    if(empties != 0){
                        rankBuilder.Append(empties.ToString());
                        empties = 0;
                    }
                    var not = piece.Notation();
                    // Dark pieces are lower-cased, matching how SetupPosition assigns lowercase
                    // letters to dark.
                    if(piece.Team == Color.Dark){
                        not = not.ToLower();
                    }
                    rankBuilder.Append(not);
                }
                if(empties != 0){
                    rankBuilder.Append(empties.ToString());
                }
                return rankBuilder.ToString();
            };
            return StringExtensions.Join("/", EnumExtensions.GetValues<Rank>().Reverse().Select(r => rankNotation(r)));
        }

        public static string FEN(this Situation self){
            return new FEN2(Light: self.Matchup.Light.Army,
                            Dark: self.Matchup.Dark.Army,
                            position: PiecePlacement(self),
                            sideToMove: self.Round.Attacker.Color,
                            castlingAbility: "-",
                            enPassantTargetSquare: self.EnPassant,
                            halfMoveClock: self.Counter.SinceReset,
                            fullMoveCounter: self.Counter.Total).ToString();
        }
    }
}
