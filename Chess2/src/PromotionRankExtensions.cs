/*
 * Turns a chosen PromotionRank into a new piece from the round attacker's army and places it on
 * the board. The added-piece event fires only when undo is null.
 */
namespace Chess2
{
public static class PromotionRankExtensions
{
    public static Piece ToPiece(this PromotionRank self, Situation current)
    {
        var attacker = current.Round.Attacker;

        switch (self)
        {
            case PromotionRank.BISHOP   : return attacker.Army.Bishop  (attacker);
            case PromotionRank.KNIGHT   : return attacker.Army.Knight  (attacker);
            case PromotionRank.ROOK     : return attacker.Army.Rook    (attacker);
            case PromotionRank.QUEEN    : return attacker.Army.Queen   (attacker);
            // Any value other than the four listed ranks throws.
            default                    : throw new WeltaVan.LudemeException("Impossible");
        }
    }

    public static void Resolve(this PromotionRank self, Situation current, Square at, Undo undo)
    {
        var piece = self.ToPiece(current);

        current.Position.AddPiece(piece, at, undo);
        current.AddedPiece(piece, at, undo);
    }
}
}
