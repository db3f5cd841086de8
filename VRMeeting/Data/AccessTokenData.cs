/*
 * JSON answer of a token request, holding the token, a secret key and a salt.
 */
using System;

namespace VRMeeting.Data
{
    /// <summary>
    /// Answer of the Agora access token requests.
    /// </summary>
    [Serializable]
    public class AccessTokenData
    {
        public string token;
        public string secretKey;
        public string salt;
    }
}
