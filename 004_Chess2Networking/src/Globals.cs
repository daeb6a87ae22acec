namespace Chess2.Networking {
    public static class Globals {
        public const string ServerPort = "5055";
        public const string ServerIP = "203.0.113.10";
        /// <summary>
        /// Combined as "IP:port" at compile time; change both parts together.
        /// </summary>
        public const string ServerAddress = ServerIP + ":" + ServerPort;
        public const string PhotonApplicationName = "Chess2Server";
        /// <summary>
        /// Client and server must share this version string.
        /// </summary>
        public const string ProtocolVersion = "5.1";
        public const string AltNewsURL = "http://news.example/s/Chess2News.txt";
    }
}
