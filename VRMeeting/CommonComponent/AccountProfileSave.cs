/*
 * Serializable record of the last account's identity, tokens and expiry. Its string fields start
 * empty rather than null, so a fresh record has no null strings.
 */
using System;

namespace CommonComponent
{
    /// <summary>
    /// What the account handler keeps on disk between runs for the last signed-in account.
    /// </summary>
    [Serializable]
    public class AccountProfileSave
    {
        public string Mail = "";
        public string PublicId = "";
        public string PublicName = "";
        public bool KeepInfo;
        public string Location = "";
        public string Token = "";
        public string RefreshToken = "";
        public long nExpiredTime;
        public bool IsEnterpriseUser;
    }
}
