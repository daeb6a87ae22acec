/*
 * Serializable user list entry with display name, id and online flag, plus a shared NumToRetrieve
 * constant of 13.
 */
using System;

namespace Chess2.Networking {
    [Serializable]
    public class UserListItem {
        public const int NumToRetrieve = 13;
        public string DisplayName;
        public string Id;
        public bool IsOnline;
    }
}
