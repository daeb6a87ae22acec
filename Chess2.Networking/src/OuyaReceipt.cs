/*
 * Serializable purchase receipt with an id, a product id and raw bytes, plus a lookup that gives
 * each product's crown amount and marks which products are entitlements.
 */
using System;

namespace Chess2.Networking {
    [Serializable]
    public class OuyaReceipt {
        public string Uuid;
        public string ProductID;
        public byte[] Original;
    }
    
    public static class ProductCheatSheet {
         /// <summary>
         /// Unknown or null product ids fall through to 0 crowns; StarterCrowns and LargeCrowns
         /// both give 720.
         /// </summary>
         public static int Crowns(string productID) {
            switch (productID) {
                case "StarterCrowns":
                    return 720;
                case "BallerCrowns":
                    return 4400;
                case "XLargeCrowns":
                    return 1600;
                case "LargeCrowns":
                    return 720;
                case "MediumCrowns":
                    return 400;
                case "SmallCrowns":
                    return 120;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// StarterCrowns is the only entitlement; every other id, null included, returns false.
        /// </summary>
        public static bool IsEntitlement(string productID) {
            switch (productID) {
                case "StarterCrowns":
                    return true;
            }
            return false;
        }
    }
}
