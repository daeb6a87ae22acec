namespace Chess2.Networking {
    /// <summary>
    /// Codes for events pushed from the server; values must match on client and server.
    /// </summary>
    public enum Events {
        GAME_UPDATED = 1, // new status of downloaded game
        MATCH_MADE = 2, // casual matchmaking success event
        CORRESPONDENCE_UPDATED = 3, // new status of correspondence games
        PLAYER_UPDATED = 4, // currency or player value updated
    }
}
