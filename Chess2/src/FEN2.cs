/*
 * Holds a position string in a FEN-like format with a leading extra field. The fields are
 * separated by spaces: army initials for both sides, piece placement, side to move, castling, en
 * passant square, half-move clock and full-move counter. It can build that string from parts or
 * turn it back into a Situation. Parsing reads only the first three fields, and the placement is
 * applied by SetupPosition, which can also be used alone with an Undo.
 */
using WeltaVan;
using System;
using System.Linq;

namespace Chess2 {
    using static StringExtensions;

    [Serializable]
    public class FEN2 {

        private string Fen2;

        public FEN2(String fen2){
            Fen2 = fen2;
        }

        public Situation ToSituation(RulesVersion rules){
            // Fields are split on single spaces, so parts[0] must hold at least two characters and
            // parts[2] must exist.
            var parts = Fen2.Split(' ');

            //Fen 2 uses capital letter to denote piece belonging to light
            var li = parts[0][0];//Light player
            var di = parts[0][1];//Dark player

            // Armies upper-cases the letter, so the case of either initial does not affect which
            // army is chosen.
            var light = Armies(li);
            var dark = Armies(di);
            var light2 = new Player{
                Army = light
            };
            var dark2 = new Player{
                Army = dark
            };
            var matchup = new Matchup(light2, dark2);

            var situation = new Situation(matchup, rules);

            var turn = parts[2];
            switch(turn){
                case "w":
                    situation.Round = new Round(light2, dark2);
                    break;
                case "b":
                    situation.Round = new Round(dark2, light2);
                    break;
                default:
                    throw new NotImplementedException("Not a side to move: {0}".FormatX(turn));
            }

            // A null undo is passed because this situation is newly built.
            SetupPosition(situation, null);
            return situation;
        }

        private static string SideToMove(Color color){
            switch(color){
                case Color.Dark:
                    return "b";
                case Color.Light:
                    return "w";
                default:
                    throw new NotImplementedException();
            }
        }

        private static Color SideToMove(String color){
            switch(color){
                case "b":
                    return Color.Dark;
                case "w":
                    return Color.Light;
                default:
                    throw new NotImplementedException();
            }
        }

        private static string EnPassantTargetSquare(Square? target){
            if(target.HasValue){
                return target.Value.Notation();
            }
            return "-";
        }

        private static Square? EnPassantTargetSquare(String target){
            if(target == "-"){
                return null;
            }
            return new Square(target);
        }

        /// <summary>
        /// Maps an army's initial letter to a fresh army instance. An unknown letter throws
        /// NotImplementedException.
        /// </summary>
        static Army Armies(char a){
            switch(a.ToUpper()){
                case 'C':
                    return new Classic();
                case 'A':
                    return new Animals();
                case 'N':
                    return new Nemesis();
                case 'T':
                    return new TwoKings();
                case 'E':
                    return new Empowered();
                case 'R':
                    return new Reaper();
                default:
                    throw new NotImplementedException();
            }
        }

        public FEN2(Army Light, Army Dark, String position, 
                    Color sideToMove = Color.Light, 
                    String castlingAbility = "KQkq", 
                    Square? enPassantTargetSquare = null, 
                    int halfMoveClock = 0, 
                    int fullMoveCounter = 0){
            // The first field takes the first letter of each army's type name, with the light
            // letter kept as is and the dark letter lower-cased.
            Fen2 = StringExtensions.Join(" ", new[]{
                Light.GetType().Name[0].ToString() + Dark.GetType().Name[0].ToLower(),
                position,
                SideToMove(sideToMove),
                castlingAbility,
                EnPassantTargetSquare(enPassantTargetSquare),
                halfMoveClock.ToString(),
                fullMoveCounter.ToString()
            });
        }

        /// <summary>
        /// Clears the board and then places pieces from the placement field. Ranks are listed from
        /// the top, so the first rank string becomes rank Dimensions - 1 and each later one sits
        /// one lower. Within a rank, each digit character skips that many files and each letter
        /// places a piece and advances one file. For example, "3p" puts a dark p piece on file 3.
        /// Uppercase letters belong to light, and lowercase letters are upper-cased and given to
        /// dark.
        /// </summary>
        public void SetupPosition(Situation situation, Undo undo){
            var board = Fen2.Split(' ')[1];
            var rankStrings = board.Split('/');

            situation.Position.Clear(undo);
            var rank = Board.Dimensions;
            foreach(var rankString in rankStrings){
                rank = rank - 1;
                var file = 0;
                foreach(var c0 in rankString){
                    var c = c0;
                    if(c.IsDigit()){
                        // Each digit character is added on its own.
                        file += int.Parse(c.ToString());
                    } else {
                        var team = situation.Matchup.Light;
                        if(c.IsLower()){
                            team = situation.Matchup.Dark;
                            c = c.ToUpper();
                        }
                        var p = team.Army.FromNotation(c.ToString(), team);
                        var s = new Square(file, rank);
                        situation.Position.AddPiece(p, s, undo);
                        file++;
                    }
                }
            }
        }

        public override string ToString(){
            return Fen2;
        }
    }    
}
