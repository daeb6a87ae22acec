/*
 * Serializable request error for a username that is already taken; FormatX puts the name into the
 * message passed to InvalidRequestException.
 */
using System;
using WeltaVan;

namespace Chess2.Networking {
    [Serializable]
    public class AccountAlreadyExists : InvalidRequestException {
        public AccountAlreadyExists(string username)
            : base("An account already exists with this name {0}".FormatX(username)) {
        }
    }
}
