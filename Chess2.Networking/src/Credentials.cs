/*
 * Serializable username and password pair whose text form hides the password.
 */
using System;
using WeltaVan;

namespace Chess2.Networking {
    [Serializable]
    public class Credentials {
        public string Username;
        public string Password;
        
        public override string ToString()
        {
            // Asterisks always replace Password, so printing or logging this object shows only the
            // username.
            return "<{0}: Username {1}, Password {2}>".FormatX(
                base.ToString(), Username, "******"
            );
        }
    }
}
