namespace Chess2
{
    /// <summary>
    /// The two ways a duel can end: the bluff is called, or the capture goes through.
    /// </summary>
    public interface IDuelResolver
    {
        /// <summary>
        /// The defender calls the attacking player's bluff, winning the duel.
        /// </summary>
        void CallBluff();

        /// <summary>
        /// The attacker's capture goes through.
        /// </summary>
        void CaptureAttacker();
    }
}
