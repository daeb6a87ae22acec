using System.Collections.Generic;
using WeltaVan;

namespace Chess2
{
  public class NemesisPawn : Pawn
  {
    public NemesisPawn(Player owner) : base(owner)
    {
    }

    protected override bool CanMove2X(Square me)
    {
      return false;
    }

    public override string NiceName()
    {
      return "Nemesis Pawn";
    }

    internal override IEnumerable<Teleport> MovesBeforePromotion(Situation situation, Square me)
    {
      // Keyed by notation, so a move that both the base pawn and the king-chasing step produce is
      // kept only once.
      var moves = new Dictionary<string, Teleport>();

      foreach (var teleport in base.MovesBeforePromotion(situation, me))
      {
        moves[teleport.Notation()] = teleport;
        // prevents two moves being generated in the case of reaching promotion rank
        // since Pawn.Promotions() already ensures only legal promotions are generated
        // no need to filter further to check for a legal move
      }
      
      // For each opposing king the pawn may also step one square toward it, straight along either
      // axis or diagonally.
      foreach (var opponentKing in situation.Position.Kings(Team.Opponent()))
      {
        var diff = me - opponentKing;
        // Clamping makes a unit step, for example a diff of (3, -5) becomes (1, -1); subtracting
        // it from me moves toward the king.
        diff = new SquareDelta(Util.Clamp(-1, 1, diff.Dx), Util.Clamp(-1, 1, diff.Dy));
        SquareDelta[] diffs = { new SquareDelta(diff.Dx, 0), new SquareDelta(0, diff.Dy), new SquareDelta(diff.Dx, diff.Dy) };
        foreach (var delta in diffs)
        {
          var destination = me - delta;
          // The step only goes to empty squares, so this extra movement never captures.
          if (situation.Position.GetPiece(destination) != null) continue;
          var move = Teleport.New(me, destination);
          moves[move.Notation()] = move;
        }
      }

      return moves.Values;
    }
  }
}
