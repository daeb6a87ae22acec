using System.Collections.Generic;

namespace Chess2
{
    /// <summary>
    /// A piece whose threats can be customised by the form it is in.
    /// </summary>
    interface EmpoweredPiece
    {
        /// <summary>
        /// The colour the piece belongs to.
        /// </summary>
        Color Team { get; }

        /// <summary>
        /// This allows you to apply custom rules to the way a piece normally threatens other pieces, for example,
        /// adjusting the direction of the forward vector to match the piece's direction and color.
        /// </summary>
        IEnumerable<Square> BaseThreats(Board board, Square me);

        /// <summary>
        /// Determines whether this piece, standing on the given square, threatens the given king square.
        /// </summary>
        bool BaseReverseKingThreat(Square king, Square me, Situation situation);
    }
}
