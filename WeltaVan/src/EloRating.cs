using System;

namespace WeltaVan
{
    [Serializable]
    public class EloRating
    {
        /// <summary>
        /// Starting score for a Player.
        /// </summary>
        private const int NewScore = 1200;
        /// <summary>
        /// Mutable so UpdateScores can adjust both ratings in place.
        /// </summary>
        public int Score { get; set; }

        public EloRating(int score)
        {
            Score = score;
        }

        public EloRating() : this(NewScore)
        {
        }

        /// <summary>
        /// Updates the EloRanks of both players according to the result.
        /// </summary>
        /// <param name="playerOne">playerOne.</param>
        /// <param name="playerTwo">playerTwo.</param>
        /// <param name="playerOneResult">Result of the game as seen by playerOne: Win, Draw or Loss.</param>
        public static void UpdateScores(EloRating playerOne, EloRating playerTwo, Result playerOneResult, double diff, double kFactor)
        {
            //calculated the expected result
            var playerOneExpected = 1 / (1 + Math.Pow(10, (playerTwo.Score - playerOne.Score) / diff));
            // The two expectations always sum to 1. With equal scores each is 0.5.
            var playerTwoExpected = 1 / (1 + Math.Pow(10, (playerOne.Score - playerTwo.Score) / diff));
            // The results  can be 1  for a win, 0 for a loss and 0.5 for a draw
            var playerOneAccutal = 0d;
            var playerTwoAccutal = 0d;
            switch (playerOneResult)
            {
                case Result.Draw:
                    {
                        playerOneAccutal = 0.5;
                        playerTwoAccutal = 0.5;
                        break;
                    }
                case Result.Win:
                    {
                        playerOneAccutal = 1;
                        break;
                    }
                case Result.Loss:
                    {
                        playerTwoAccutal   = 1;
                        break;
                    }
                default:
                    {
                        throw new ArgumentException("Result must be Win/Draw/Loss. Value: {0}".FormatX(playerOneResult), "playerOneResult");
                    }
            }
            // Example with default arguments: 1200 beats 1200, so 1200 + 24 * (1 - 0.5) = 1212,
            // and the other player gets 1188. Each score is rounded separately, so the total can
            // drift by one.
            playerOne.Score = (int)Math.Round(playerOne.Score + kFactor * (playerOneAccutal - playerOneExpected));
            playerTwo.Score = (int)Math.Round(playerTwo.Score + kFactor * (playerTwoAccutal - playerTwoExpected));
        }

        public static void UpdateScores(EloRating playerOne, EloRating playerTwo, Result playerOneResult)
        {
            // Standard scale of 400 and a K-factor of 24.
            UpdateScores(playerOne, playerTwo, playerOneResult, 400, 24);
        }
    }
}
