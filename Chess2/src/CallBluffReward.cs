namespace Chess2
{
    /// <summary>
    /// This describes the various rewards you can get from winning a duel.
    /// </summary>
    public enum CallBluffReward
    {
        /// <summary>
        /// Chosen by the defender after calling a bluff.
        /// </summary>
        RemoveStone,
        GainStone,
    }
}
