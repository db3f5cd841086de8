// Stand-in for the Viveport desktop client helper: lists the Viveport users signed in on this machine (the ones it is given).
using System;
using System.Collections.Generic;

namespace CommonComponent
{
    public class ViveMagnetHelper
    {
        static readonly List<AccountProfile> signedInUsers = new List<AccountProfile>();

        public static void AddSignedInUser(AccountProfile profile)
        {
            lock (signedInUsers) signedInUsers.Add(profile);
        }

        public static void ClearSignedInUsers()
        {
            lock (signedInUsers) signedInUsers.Clear();
        }

        public void Init()
        {
        }

        public List<AccountProfile> GetViveportLoginUsers()
        {
            lock (signedInUsers) return new List<AccountProfile>(signedInUsers);
        }

        public bool RefreshAccessToken(string publicId, out string token)
        {
            lock (signedInUsers)
            {
                AccountProfile user = signedInUsers.Find(u => u.PublicId == publicId);
                token = user == null ? "" : "viveport-" + Guid.NewGuid().ToString("N");
                if (user != null) user.AccessToken = token;
                return user != null;
            }
        }
    }
}
