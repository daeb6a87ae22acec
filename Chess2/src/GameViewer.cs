namespace Chess2
{
    /// <summary>
    /// Receives notice after the board or the game state has changed, without being told what
    /// changed.
    /// </summary>
    public interface GameViewer
    {
        /// <summary>
        /// Update the visual state of all pieces and squares on the board.
        /// </summary>
        void OnBoardUpdated();

        /// <summary>
        /// Update the state of the game shown to the players.
        /// </summary>
        void OnGameUpdated();
    }
}
