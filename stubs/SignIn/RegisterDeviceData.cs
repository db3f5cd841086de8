// Stand-in for the sign-in service (HTC account / Viveport sign-in behind CommonComponent.SocialManager): keeps the accounts it is given.
using System;

namespace CommonComponent
{
    [Serializable]
    public class RegisterDeviceData
    {
        public string SN = "";
        public string Name = "";
        public string Type = "";
        public string CreatedTime = "";
        public string UpdatedTime = "";
    }
}
