/*
 * Defines the protocol's shared vocabulary: compatibility answers, operation codes, Photon
 * parameter keys and recovery limits. It also defines Session, which pairs a random secret string
 * with a public Guid, and only the Guid decides equality.
 */
using System;
using System.Text;

namespace WeltaVan
{
    public static class ProtocolCompatability
    {
        public const string Incompatable = "Incompatable";
        public const string Compatable = "Compatable";
        public const string Latest = "Latest";

        /// <summary>
        /// Only an exact, case-sensitive match with Compatable or Latest passes. Incompatable or
        /// any other string gives false, and a null argument throws.
        /// </summary>
        public static bool IsCompatable(string compatability)
        {
            return compatability.Equals(Compatable) || compatability.Equals(Latest);
        }
    }

    [Serializable]
    public class Session : IEquatable<Session>
    {
        /// <summary>
        /// One generator is shared by every Session, and NextPrivate takes Sync before using it.
        /// </summary>
        private static System.Security.Cryptography.RNGCryptoServiceProvider Random =
            new System.Security.Cryptography.RNGCryptoServiceProvider();

        private static Lock Sync = new Lock();

        public readonly string Private;
        public readonly Guid Public;

        public Session()
        {
            Private = NextPrivate();
            Public = Guid.NewGuid();
        }

        /// <summary>
        /// Fills 32 random bytes under Sync and Base64-encodes them, so every token is 44
        /// characters long and ends in a single '=' pad.
        /// </summary>
        public static string NextPrivate()
        {
            System.String retValue;
            lock(Sync)
            {
                Byte[] buffer = new Byte[32];
                Random.GetBytes(buffer);
                retValue = System.Convert.ToBase64String(buffer);
            }
            return retValue;
        }

        /// <summary>
        /// Compares only the Guid, so two sessions with equal Public values are equal whatever
        /// their Private tokens are.
        /// </summary>
        public bool Equals(Session other)
        {
            return Public == other.Public;
        }
    }

    public enum BaseOperations
    {
        // ReSharper disable InconsistentNaming
        ReservedLow = 0,
        VerifyProtocol = 1,
        GetSession = 2,
        RecoverSession = 3,
        KeepAlive = 4,
        ReservedHigh = 10,
    }

    public static class PhotonParameters
    {
        public const byte ResponseID = 200;
        public const byte Request = 201;
        public const byte Response = 202;
        public const byte EventData = 203;
        public const byte SubscriptionID = 204;
        public const byte Error = 205;
        public const byte EventID = 206;
    }

    public static class Recover
    {
        // number of saved events to send
        public const int NumEventResends = 3;
        // number of saved operations to check for recovery
        public const int NumOperationSaved = 5;
    }
}
