/*
 * Marks pieces that carry a settable flag recording whether they have moved.
 */
namespace Chess2
{
    interface ICastlingPiece
    {
        bool HasMoved { get; set; }
    }
}
