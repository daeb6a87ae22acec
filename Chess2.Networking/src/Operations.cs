/*
 * Operation codes grouped into numbered ranges. Each range sits between a Low and a High marker,
 * and the real codes lie strictly between them; for example, Login 12 through EnterLobby 15 fall
 * between AuthenticationLow 11 and AuthenticationHigh 16.
 */
namespace Chess2.Networking {
    public enum Operations {
    	AuthenticationLow = 11,
		Login = 12,
		Logout = 13,
		CreateAccount = 14,
		EnterLobby = 15,
        /// <summary>
        /// A new authentication operation would collide with this value, so this marker has to move
        /// up with it.
        /// </summary>
        AuthenticationHigh = 16,
        
        LobbyLow = 21,
        EnterMatchmakingQueue = 22,
        LeaveMatchmakingQueue = 23,
        JoinGame = 24,
		LobbyHigh = 25,
		
		GameControlLow = 51,
        SelectArmy = 52,
        UpdateGame = 53,
        GameControlHigh = 54,
        
        InfoLow = 61,
        GetPlayerData = 62,
        GetGameInfo = 63,
        ListUsers = 64,
        InfoHigh = 65,
       
        StoreLow = 91,
        RecordPurchase = 92,
        StoreHigh = 93,

        CorrespondenceLow = 101,
        CorrespondenceSubscribe = 102,
        CorrespondenceCreate = 103,
		CorrespondenceHigh = 104,
	}
}
