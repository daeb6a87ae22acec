/*
 * Player ranking driven by Elo outcomes. Update applies one game to both players: each side works
 * out its rating change on copied EloRatings, then folds that change into Elo, Level and a Score
 * that a limited Bonus pool tops up. Title maps Score to the highest Category whose MinScore it
 * reaches, and CategoryExtensions supplies those thresholds and the plus test.
 */
using System;
using System.Linq;
using WeltaVan;

namespace Chess2.Networking {
    public static class CategoryExtensions {
        /// <summary>
        /// Thresholds rise in enum order, and Title depends on this when it stops at the first one
        /// that is not met; a Category with no case here throws.
        /// </summary>
        public static int MinScore(this Ranking.Category self) {
            switch (self) {
                case Ranking.Category.PAWN:
                    return 0;
                case Ranking.Category.PAWN_PLUS:
                    return 50;
                case Ranking.Category.KNIGHT:
                    return 100;
                case Ranking.Category.KNIGHT_PLUS:
                    return 200;
                case Ranking.Category.BISHOP:
                    return 400;
                case Ranking.Category.BISHOP_PLUS:
                    return 600;
                case Ranking.Category.ROOK:
                    return 800;
                case Ranking.Category.ROOK_PLUS:
                    return 1000;
                case Ranking.Category.QUEEN:
                    return 1200;
                case Ranking.Category.QUEEN_PLUS:
                    return 1400;
                case Ranking.Category.KING:
                    return 1600;
                case Ranking.Category.KING_PLUS:
                    return 1800;
                case Ranking.Category.MASTER:
                    return 2000;
                case Ranking.Category.GRANDMASTER:
                    return 2200;
                default:
                    throw new NotImplementedException();
            }
        }

        public static bool IsPlus(this Ranking.Category self) {
            // Odd values are the _PLUS entries, and anything above KING (10) also counts. For
            // example, MASTER 12 is plus, KING_PLUS 11 is plus, and QUEEN 8 is not.
            return (int)self > (int)Ranking.Category.KING || (int)self % 2 == 1;
        }
    }

    [Serializable]
    public class Ranking {
        public enum Category {
            PAWN,
            PAWN_PLUS,
            KNIGHT,
            KNIGHT_PLUS,
            BISHOP,
            BISHOP_PLUS,
            ROOK,
            ROOK_PLUS,
            QUEEN,
            QUEEN_PLUS,
            KING,
            KING_PLUS,
            MASTER,
            GRANDMASTER,
        }

        /// <summary>
        /// A new player starts with Score 1 and a Bonus pool of 1199, so top-ups can add at most
        /// 1199 to Score over the player's whole life.
        /// </summary>
        public int Level = 1;
        public int Elo = 1200;
        public int Bonus = 1199;
        public int Score = 1;

        private void UpdateOne(EloRating preGameElo, EloRating otherPreGameElo, WeltaVan.Result selfResult) {
            // UpdateScores gets fresh objects built from the scores, so the caller's ratings stay
            // unchanged for the opponent's update.
            EloRating copy = new EloRating(preGameElo.Score),
                      otherCopy = new EloRating(otherPreGameElo.Score);
            EloRating.UpdateScores(copy, otherCopy, selfResult);
            
            // diff is this player's rating change; Level only grows by gains, while Elo and Score
            // also take losses.
            int diff = copy.Score - preGameElo.Score;
            Elo += diff;
            Level += Math.Max(0, diff);
            Score += diff;
            
            // The top-up repays any negative Score, then adds 1 and half of any gain, capped by
            // the Bonus left. For example, Score 10 after diff +16 gives 0+1+8 = 9, so Score
            // becomes 19; Score -5 after diff -20 gives 5+1+0 = 6, lifting Score to 1.
            int balanced = Score < 0 ? -Score : 0;
            balanced = balanced + 1 + Math.Max(0, diff / 2);
            balanced = Math.Min(Bonus, balanced);
            Bonus -= balanced;
            Score += balanced;
        }

        public void Update(EloRating preGameElo, Ranking other,
                EloRating otherPreGameElo, WeltaVan.Result selfResult) {
            // The opponent gets the inverted result, and its update reads only the pre-game
            // ratings, which the first call never touches.
            UpdateOne(preGameElo, otherPreGameElo, selfResult);
            other.UpdateOne(otherPreGameElo, preGameElo, selfResult.Invert());
        }

        public Category Title() {
            var highest = Category.PAWN;
            // Each index is moved up one to a Category, and the walk returns at the first
            // threshold Score misses. For example, Score 450 reaches BISHOP (400) but not
            // BISHOP_PLUS (600), so the result is BISHOP, and Score 1 stays PAWN.
            foreach (var index in Sequences.Count((int)Category.GRANDMASTER)) {
                var current = (Category)(index + 1);
                if (Score >= current.MinScore()) {
                    highest = current;
                } else {
                    return highest;
                }
            }
            return highest;
        }
    }
}
