/*
 * Defines a king that, during a KingTurn, may also pass or perform a whirlwind attack. The
 * whirlwind resolves as a chain: each Resolve captures one valid target among the king's
 * threatened squares, returns the king to its centre, and attaches a new WhirlwindAttack as
 * follow-up, until a step finds no target and returns null.
 */
using System.Collections.Generic;

namespace Chess2
{
  [System.Serializable]
  public class WarriorKing : King
  {
    public WarriorKing(Player owner) : base(owner)
    {
    }

    /// <summary>
    /// Moves
    /// 1. normal moves
    /// 2. a pass for KingTurns
    /// 3. a whirlwind attack for KingTurns
    /// </summary>
    public override IEnumerable<Move> Moves(Situation situation, Square me)
    {
      foreach (var move in base.Moves(situation, me)) yield return move;
      if (situation.Turn is KingTurn)
      {
        yield return new Pass(me);
        foreach (var threat in Threats(situation.Position, me))
        {
          // If another warrior king stands on a threatened square, the pass is still offered but
          // the whirlwind is not.
          if (situation.Position.GetPiece(threat) is WarriorKing) yield break;
        }
        yield return new WhirlwindAttack(this, me);
      }
    }

    public override string NiceName()
    {
      return "Warrior King";
    }

    /// <summary>
    /// Set only while a whirlwind step resolves, so friendly captures are possible only then.
    /// </summary>
    public bool IsWhirlwindAttacking { get; protected set; }

    protected override bool CanCaptureFriend(Situation situation)
    {
      return IsWhirlwindAttacking;
    }

    [System.Serializable]
    private class WhirlwindAttack : Move
    {
      protected readonly Square Center;

      public WhirlwindAttack(WarriorKing owner, Square center)
      {
        Center = center;
      }

      public override Capture Resolve(Situation situation, Undo undo)
      {
        var owner = (WarriorKing)situation.Position.GetPiece(Center);
        using (var stopWasting = new WeltaVan.Defer())
        {
          owner.IsWhirlwindAttacking = true;
          // The Defer clears the flag when the using block ends, including on the early return or
          // a throw.
          stopWasting.Add(() => owner.IsWhirlwindAttacking = false);
          foreach (var square in owner.Threats(situation.Position, Center))
          {
            var defender = situation.Position.GetPiece(square);
            if (defender == null) continue;
            if (!Piece.CaptureValid(situation, owner, defender, Center, square)) continue;
            // The attack moves the king onto the target square; the teleport moves it back to
            // Center so the next step starts from the same place.
            var attack = Attack.New(Center, square).Resolve(situation, undo);
            if (Teleport.New(square, Center).Resolve(situation, undo) != null)
              throw new WeltaVan.LudemeException("Teleport should return null");
            // Chaining a fresh attack lets callers keep resolving follow-ups until a step returns
            // null.
            attack.FollowUp = new WhirlwindAttack(owner, Center);
            return attack;
          }

          return null;
        }
      }

      public override int RepresentativeButton()
      {
        return 2;
      }

      public override Square RepresentativeSquare()
      {
        return Center;
      }

      public override string Notation()
      {
        return $"{Center.Notation()}X";
      }
    }

    [System.Serializable]
    private class Pass : Move
    {
      private readonly Square At;

      public Pass(Square at)
      {
        At = at;
      }

      public override string Notation()
      {
        return "Pass";
      }

      public override int RepresentativeButton()
      {
        return 1;
      }

      public override Square RepresentativeSquare()
      {
        return At;
      }

      public override Capture Resolve(Situation situation, Undo undo)
      {
        return null;
      }
    }
  }
}
