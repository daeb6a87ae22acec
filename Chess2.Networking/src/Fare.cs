namespace Chess2.Networking {
	/*
	 * We hardcode all game costs as constants to save a request and remove
	 * a layer of mutability.  Only IAP can change game costs.
	 */
	public static class Fare {
	    /// <summary>
	    /// A game costs 8 crowns.
	    /// </summary>
	    public const int GameCost = 8;
	}
}
