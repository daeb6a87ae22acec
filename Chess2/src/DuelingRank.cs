/*
 * Lists five dueling ranks, numbered 0 to 4 in declared order.
 */
namespace Chess2
{
    public enum DuelingRank
    {
        Pawn,
        KnightBishop,
        Rook,
        Queen,
        DiplomaticImmunity,
    }
}
