// Stand-in for the sign-in service (HTC account / Viveport sign-in behind CommonComponent.SocialManager): keeps the accounts it is given.
using System;
using System.Collections.Generic;

namespace CommonComponent
{
    [Serializable]
    public class AccountProfile
    {
        public string AccessToken = "";
        public string Mail = "";
        public string PublicId = "";
        public string PublicName = "";
        public string Name = "";
        public string LanguageCode = "";
        public string Location = "";
        public bool IsEnterpriseUser;
        public bool KeepInfo;
        public List<EnterpriseOrgInfo> OrgList;
        public List<EnterpriseAppInfo> AppList;
    }
}
