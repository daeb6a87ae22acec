/*
 * Keeps one list per kind of player choice: bluff rewards, both duel bids, duel offers, moves and
 * promotions. HistoryObserver appends to these lists as Game forwards selections. Order is kept
 * within each kind but not across kinds. Game.CopyFromHistory restores the interleaving by asking
 * the replayed situation which kind comes next.
 */
using System;
using System.Collections.Generic;

namespace Chess2
{

[Serializable]
public class History
{
    public readonly List<CallBluffReward> CallBluffRewards = new List<CallBluffReward>();
    public readonly List<Bid>             DuelAttackerBids = new List<Bid>();
    public readonly List<Bid>             DuelDefenderBids = new List<Bid>();
    public readonly List<bool>            DuelOffers       = new List<bool>();
    public readonly List<Move>            Moves            = new List<Move>();
    public readonly List<PromotionRank>   Promotions       = new List<PromotionRank>();

    /// <summary>
    /// With 10 moves and 1 promotion this returns 11, and replay continues until it reaches 0.
    /// </summary>
    public Int32 Count()
    {
        var count = CallBluffRewards.Count +
                    DuelAttackerBids.Count +
                    DuelDefenderBids.Count +
                    DuelOffers.Count +
                    Moves.Count +
                    Promotions.Count;

        return count;
    }

    /// <summary>
    /// The new lists hold the same element references, so removing from the copy leaves this
    /// History unchanged.
    /// </summary>
    public History Copy()
    {
        var copy = new History();

        copy.CallBluffRewards.AddRange(this.CallBluffRewards);
        copy.DuelAttackerBids.AddRange(this.DuelAttackerBids);
        copy.DuelDefenderBids.AddRange(this.DuelDefenderBids);
        copy.DuelOffers      .AddRange(this.DuelOffers      );
        copy.Moves           .AddRange(this.Moves           );
        copy.Promotions      .AddRange(this.Promotions      );

        return copy;
    }
}

/// <summary>
/// Appends each selection to the end of its list in the History shared with the Game that created
/// it.
/// </summary>
class HistoryObserver : GameObserver
{
    protected readonly History History;

    public HistoryObserver(History addTo)
    {
        this.History = addTo;
    }

    public void OnCallBluffRewardSelected(CallBluffReward reward  ) { History.CallBluffRewards.Add(reward); }
    public void DuelAttackerBidSelected  (Bid             bid     ) { History.DuelAttackerBids.Add(bid);     }
    public void DuelDefenderBidSelected  (Bid             bid     ) { History.DuelDefenderBids.Add(bid);     }
    public void DuelOfferSelected        (Boolean         accepted) { History.DuelOffers.Add(accepted);      }
    public void MoveSelected             (Move            move    ) { History.Moves.Add(move);               }
    public void PromotionSelected        (PromotionRank   rank    ) { History.Promotions.Add(rank);          }
}
}
