namespace Chess2
{
    /// <summary>
    /// A game observer can select moves to play for specific prompts during the game, defined by the InputType prompts.
    /// </summary>
    public interface GameObserver
    {
        /// <summary>
        /// Play the resulting Move on the game's board.
        /// </summary>
        /// <param name="move">The move to make.</param>
        void MoveSelected(Move move);

        /// <summary>
        /// Select a rank to promote the pawn up for this selection to.
        /// </summary>
        /// <param name="rank">The rank the pawn is promoted to.</param>
        void PromotionSelected(PromotionRank rank);

        /// <summary>
        /// Select a reward for winning the duel.
        /// </summary>
        /// <param name="reward">The reward chosen.</param>
        void OnCallBluffRewardSelected(CallBluffReward reward);

        /// <summary>
        /// The attacking player selected a bid.
        /// </summary>
        /// <param name="bid">The attacker's bid.</param>
        void DuelAttackerBidSelected(Bid bid);

        /// <summary>
        /// The defending player selected a bid.
        /// </summary>
        /// <param name="bid">The defender's bid.</param>
        void DuelDefenderBidSelected(Bid bid);

        /// <summary>
        /// Select whether to accept the duel offer.
        /// </summary>
        /// <param name="accepted">Whether to accept the duel.</param>
        void DuelOfferSelected(bool accepted);
    }
}
