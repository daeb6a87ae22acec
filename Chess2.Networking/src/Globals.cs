/*
 * Shared connection constants: the default server endpoint, the application name, the protocol
 * version and a news address.
 */
namespace Chess2.Networking {
    public static class Globals {
        public const string ServerPort = "5055";
        public const string ServerIP = "127.0.0.1";
        /// <summary>
        /// "IP:port" from the CHESS2_SERVER environment variable, else ServerIP and ServerPort.
        /// </summary>
        public static string ServerAddress {
            get { return System.Environment.GetEnvironmentVariable("CHESS2_SERVER") ?? ServerIP + ":" + ServerPort; }
        }
        public const string PhotonApplicationName = "Chess2Server";
        public const string ProtocolVersion = "5.1";
        public const string AltNewsURL = "http://news.example/s/Chess2News.txt";
    }
}
