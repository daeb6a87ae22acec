/*
 * Queen that threatens every square except the opponent's back rank, never captures a king and
 * never gives a reverse king threat; a rules flag lets it capture its own side.
 */
using System.Collections.Generic;
using System.Linq;
using WeltaVan;

namespace Chess2
{
  public class ReaperQueen : Queen
  {
    public ReaperQueen(Player owner) : base(owner)
    {
    }

    Rank OpponentBackRow()
    {
      // A dark queen is denied rank One; any other colour is denied rank Eight.
      return Team == Color.Dark ? Rank.One : Rank.Eight;
    }

    public override string NiceName()
    {
      return "Reaper";
    }

    public override IEnumerable<Square> Threats(Board board, Square me)
    {
      var denied = OpponentBackRow();
      foreach (var threat in Board.All().Where(square => square.Rank != denied)) yield return threat;
    }

    protected override bool CanCapture(Situation situation, Piece defender, Square from, Square to)
    {
      if (defender is King) return false;

      if (!situation.Rules.ReaperCanCaptureFriendly) return base.CanCapture(situation, defender, from, to);
      
      // With friendly capture on, any non-king piece other than this queen itself qualifies,
      // bypassing the base capture checks.
      return defender != this;
    }

    protected override bool CanCaptureFriend(Situation situation)
    {
      return situation.Rules.ReaperCanCaptureFriendly;
    }

    internal override bool ReverseKingThreat(Square king, Square me, Situation situation)
    {
      return false;
    }
  }
}
