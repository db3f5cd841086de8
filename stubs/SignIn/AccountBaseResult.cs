// Stand-in for the sign-in service (HTC account / Viveport sign-in behind CommonComponent.SocialManager): keeps the accounts it is given.
namespace CommonComponent
{
    public class AccountBaseResult
    {
        public const string _DefaultLoginError = "Sign in failed.";
        public const string _DefaultPhoneNumberError = "Invalid phone number.";
        public const string _DefaultPublicIdError = "Get public id failed.";
        public const string _DefaultProfileError = "Get profile failed.";
        public const string _DefaultRefreshError = "Refresh token failed.";
        public const string _DefaultNoViveportUserError = "No Viveport user signed in.";
        public const string _DefaultOrgInfoError = "Get organization failed.";
        public const string _DefaultPaidTypeError = "Get paid type failed.";
        public const string _DefaultGetRegisterDeviceListError = "Get registered devices failed.";
        public const string _DefaultIsValidDeviceError = "Check device failed.";
        public const string _DefaultDeleteDeviceError = "Delete device failed.";
        public const string _InvalidDeviceMsg = "Invalid device.";

        public int nResultCode;
        public string szMsg = "";
        object resultObj;

        public void SetResultObj(object obj)
        {
            resultObj = obj;
        }

        public object GetResultObject()
        {
            return resultObj;
        }

        public override string ToString()
        {
            return "code:" + nResultCode + " msg:" + szMsg;
        }
    }
}
