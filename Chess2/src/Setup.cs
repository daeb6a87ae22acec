using System;
using WeltaVan;

namespace Chess2
{
    /// <summary>
    /// Stored by ordinal under Serializable, so inserting or reordering members shifts any saved
    /// promotion choice.
    /// </summary>
    [Serializable]
    public enum PromotionRank
    {
        KNIGHT,
        BISHOP,
        ROOK,
        QUEEN,
    }

    /// <summary>
    /// Each value names the kind of input the game is waiting on; None means nothing is pending.
    /// </summary>
    public enum InputType
    {
        /// <summary>
        /// There is nothing input into the game, this is a no-op.
        /// </summary>
        None,

        /// <summary>
        /// The attacker of a duel selected a bid.
        /// </summary>
        DuelAttackerBid,

        /// <summary>
        /// The defender of a duel selected a bid.
        /// </summary>
        DuelDefenderBid,

        /// <summary>
        /// The defender won a duel and gets to choose a reward.
        /// </summary>
        CallBluffReward,

        /// <summary>
        /// One player offered to start a duel.
        /// </summary>
        OfferDuel,

        /// <summary>
        /// A player selected a move to play.
        /// </summary>
        Move,

        /// <summary>
        /// A pawn is up for promotion.
        /// </summary>
        Promotion,
    }

    /// <summary>
    /// Places the standard chess start position for both players of a situation.
    /// </summary>
    public static class Setup
    {
        /// <summary>
        /// Every placement goes through the undo record, so the whole setup can be rolled back.
        /// Expects an empty board; nothing here checks for occupied squares.
        /// </summary>
        public static void Initial(Situation situation, Undo undo)
        {
            // Create local variables to make the code easier to read.
            Board board  = situation.Position;
            // Dark is placed on rows 6 and 7, light on rows 0 and 1, so light sits at the low end
            // of the second coordinate.
            Player dark  = situation.Matchup.Dark;
            Player light = situation.Matchup.Light;

            // Pieces come from each player's own army, letting a player's army choose the piece
            // types made for the standard slots. Square(4, 7) takes the dark king and Square(4, 0)
            // the light one.
            Pairs<Square, Piece> toAdd = new Pairs<Square, Piece>
            {
                // Create the pawns
                { new Square(0, 6), dark.Army.Pawn(dark) },
                { new Square(1, 6), dark.Army.Pawn(dark) },
                { new Square(2, 6), dark.Army.Pawn(dark) },
                { new Square(3, 6), dark.Army.Pawn(dark) },
                { new Square(4, 6), dark.Army.Pawn(dark) },
                { new Square(5, 6), dark.Army.Pawn(dark) },
                { new Square(6, 6), dark.Army.Pawn(dark) },
                { new Square(7, 6), dark.Army.Pawn(dark) },

                // Create the back rank: Rooks, Knights, Bishops, Queen, and King.
                { new Square(0, 7), dark.Army.Rook(dark) },
                { new Square(1, 7), dark.Army.Knight(dark) },
                { new Square(2, 7), dark.Army.Bishop(dark) },
                { new Square(3, 7), dark.Army.Queen(dark) },
                { new Square(4, 7), dark.Army.King(dark) },
                { new Square(5, 7), dark.Army.Bishop(dark) },
                { new Square(6, 7), dark.Army.Knight(dark) },
                { new Square(7, 7), dark.Army.Rook(dark) },

                // Create the pawns
                { new Square(0, 1), light.Army.Pawn(light) },
                { new Square(1, 1), light.Army.Pawn(light) },
                { new Square(2, 1), light.Army.Pawn(light) },
                { new Square(3, 1), light.Army.Pawn(light) },
                { new Square(4, 1), light.Army.Pawn(light) },
                { new Square(5, 1), light.Army.Pawn(light) },
                { new Square(6, 1), light.Army.Pawn(light) },
                { new Square(7, 1), light.Army.Pawn(light) },

                // Create the back rank: Rooks, Knights, Bishops, Queen, and King.
                { new Square(0, 0), light.Army.Rook(light) },
                { new Square(1, 0), light.Army.Knight(light) },
                { new Square(2, 0), light.Army.Bishop(light) },
                { new Square(3, 0), light.Army.Queen(light) },
                { new Square(4, 0), light.Army.King(light) },
                { new Square(5, 0), light.Army.Bishop(light) },
                { new Square(6, 0), light.Army.Knight(light) },
                { new Square(7, 0), light.Army.Rook(light) },
            };

            // Pieces are placed in list order: dark pawns, dark back rank, then light.
            foreach (Pair<Square, Piece> pair in toAdd)
            {
                // The board receives the piece before the situation is told, so the situation sees
                // a board that already holds it.
                board.AddPiece(pair.Value, pair.Key, undo);
                situation.AddedPiece(pair.Value, pair.Key, undo);
            }
        }
    }
}
