// Stand-in for the sign-in service (HTC account / Viveport sign-in behind CommonComponent.SocialManager): keeps the accounts it is given.
using System;

namespace CommonComponent
{
    [Serializable]
    public class EnterpriseOrgInfo
    {
        public string organizationId = "";
        public string name = "";
    }
}
