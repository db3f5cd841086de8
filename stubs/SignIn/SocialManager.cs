// Stand-in for the sign-in service (HTC account / Viveport sign-in behind CommonComponent.SocialManager): keeps the accounts it is given.
// Answers the calls the program makes with the result codes the program checks. Paid type: every account is unpaid (Free)
// unless a test's own call to SetPaidType says otherwise. Tokens expire; a removed or suspended account cannot refresh.
// It tells which account a token was given to (AccountOfToken), as the services that take the token know their user.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonComponent
{
    public class SocialManager
    {
        public enum ReturnCode
        {
            ReturnCodeSuccess = 1,
            ReturnCodeFailed = 2,
            LoginCheckFailed_EmailError = 12,
            LoginCheckFailed_AccountNotFound = 13,
            LoginCheckFailed_PhoneNumberError = 14,
            ReturnCodeAccountSuspended = 17,
        }

        class Account
        {
            public string Password;
            public AccountProfile Profile;
            public bool Suspended;
            public string Role = "free";
            public List<RegisterDeviceData> Devices = new List<RegisterDeviceData>();
        }

        static SocialManager socialManager;
        readonly object gate = new object();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        readonly ViveMagnetHelper magnetHelper = new ViveMagnetHelper();
        AccountProfile current = new AccountProfile();
        AccountProfile savedViveportUser;
        DateTime tokenExpiry = DateTime.MinValue;
        // Every token given out and the account (public id) it was given to.
        readonly Dictionary<string, string> tokenOwners = new Dictionary<string, string>();

        public static SocialManager instance
        {
            get { return socialManager ?? (socialManager = new SocialManager()); }
        }

        readonly TimeSpan tokenLifetime = TimeSpan.FromDays(1);

        public void AddAccount(string mail, string password, string publicName, string publicId, string location = "")
        {
            lock (gate)
            {
                accounts[mail] = new Account
                {
                    Password = password,
                    Profile = new AccountProfile { Mail = mail, PublicName = publicName, Name = publicName, PublicId = publicId, Location = location },
                };
            }
        }

        public void SuspendAccount(string mail)
        {
            lock (gate) if (accounts.TryGetValue(mail, out Account a)) a.Suspended = true;
        }

        // The role the service keeps for an account ("free", "personal", "enterprise", "xr-suite"); only a test sets it.
        public void SetPaidType(string mail, string role)
        {
            lock (gate) if (accounts.TryGetValue(mail, out Account a)) a.Role = role;
        }

        // The program's CommonComponent.ESyncPaidType value for a role, as the account handler converts it.
        static object PaidType(string role)
        {
            Type paidType = AppDomain.CurrentDomain.GetAssemblies()
                .Select(asm => asm.GetType("CommonComponent.ESyncPaidType", false))
                .FirstOrDefault(t => t != null);
            string name = role == "free" || role == "lite" ? "Free"
                : role == "personal" ? "Personal"
                : role == "enterprise" ? "Enterprise"
                : role == "xr-suite" ? "XR_Suite"
                : "Unkown";
            return paidType == null ? name : Enum.Parse(paidType, name);
        }

        Account CurrentAccount()
        {
            if (string.IsNullOrEmpty(current.AccessToken) || DateTime.UtcNow > tokenExpiry) return null;
            accounts.TryGetValue(current.Mail ?? "", out Account a);
            return a;
        }

        static AccountBaseResult Result(ReturnCode code, object obj, string msg = "")
        {
            var result = new AccountBaseResult { nResultCode = (int)code, szMsg = msg };
            result.SetResultObj(obj);
            return result;
        }

        string NewToken(AccountProfile owner)
        {
            tokenExpiry = DateTime.UtcNow + tokenLifetime;
            string token = "token-" + Guid.NewGuid().ToString("N");
            tokenOwners[token] = owner.PublicId;
            return token;
        }

        // The account (public id) a token was given to, or null for a token this service never gave out.
        public string AccountOfToken(string token)
        {
            lock (gate)
            {
                tokenOwners.TryGetValue(token ?? "", out string owner);
                return owner;
            }
        }

        public void SigninByMailAsync(string mail, string pwd, AccountHelperCallBack ahCallBack, bool KeepInfo = false)
        {
            AccountBaseResult result;
            lock (gate)
            {
                Account a = null;
                if (string.IsNullOrEmpty(mail) || string.IsNullOrEmpty(pwd))
                    result = Result(ReturnCode.LoginCheckFailed_EmailError, current, AccountBaseResult._DefaultLoginError);
                else if (mail.All(char.IsDigit))
                    result = Result(ReturnCode.LoginCheckFailed_PhoneNumberError, current, AccountBaseResult._DefaultPhoneNumberError);
                // An unknown mail is told apart from a wrong password, as the program's account handler
                // (ViveAccountHandler: the service's "can't find the mail" is 13) answers it.
                else if (!accounts.TryGetValue(mail, out a))
                    result = Result(ReturnCode.LoginCheckFailed_AccountNotFound, current, AccountBaseResult._DefaultLoginError);
                else if (a.Password != pwd)
                    result = Result(ReturnCode.LoginCheckFailed_EmailError, current, AccountBaseResult._DefaultLoginError);
                else if (a.Suspended)
                    result = Result(ReturnCode.ReturnCodeAccountSuspended, current, AccountBaseResult._DefaultLoginError);
                else
                {
                    a.Profile.AccessToken = NewToken(a.Profile);
                    a.Profile.KeepInfo = KeepInfo;
                    current = a.Profile;
                    result = Result(ReturnCode.ReturnCodeSuccess, current, "Success");
                }
            }
            ahCallBack?.Invoke(result);
        }

        public void SigninByViveportUser(AccountHelperCallBack ahCallBack)
        {
            AccountBaseResult result;
            lock (gate)
            {
                AccountProfile user = magnetHelper.GetViveportLoginUsers().FirstOrDefault();
                if (user == null)
                {
                    result = Result(ReturnCode.ReturnCodeFailed, null, AccountBaseResult._DefaultNoViveportUserError);
                }
                else
                {
                    if (!accounts.ContainsKey(user.Mail ?? ""))
                        accounts[user.Mail ?? ""] = new Account { Password = null, Profile = user };
                    user.AccessToken = NewToken(user);
                    current = user;
                    savedViveportUser = user;
                    result = Result(ReturnCode.ReturnCodeSuccess, user, "Success");
                }
            }
            ahCallBack?.Invoke(result);
        }

        public bool IsLastLoginExpired(out AccountProfile acProfile)
        {
            lock (gate)
            {
                acProfile = current;
                return CurrentAccount() == null;
            }
        }

        public bool IsLastLoginExpired(out List<AccountProfile> accProfiles, out AccountProfile viveportLoginUserProfile, out bool bViveportUserChanged)
        {
            lock (gate)
            {
                viveportLoginUserProfile = magnetHelper.GetViveportLoginUsers().FirstOrDefault();
                accProfiles = new List<AccountProfile> { current };
                bViveportUserChanged = savedViveportUser == null || viveportLoginUserProfile == null || savedViveportUser.PublicId != viveportLoginUserProfile.PublicId;
                return CurrentAccount() == null;
            }
        }

        public bool IsSignInAccount(string account)
        {
            lock (gate)
            {
                if (string.IsNullOrEmpty(account) || CurrentAccount() == null) return false;
                return account == current.PublicId || string.Equals(account, current.Mail, StringComparison.OrdinalIgnoreCase);
            }
        }

        public string GetAccessToken()
        {
            lock (gate) return CurrentAccount() == null ? null : current.AccessToken;
        }

        public void AccountSignOut()
        {
            lock (gate)
            {
                current.AccessToken = "";
                current = new AccountProfile { Mail = current.Mail, KeepInfo = current.KeepInfo };
                tokenExpiry = DateTime.MinValue;
            }
        }

        public void GetPublicIdAsync(AccountHelperCallBack ahCallBack)
        {
            AccountBaseResult result;
            lock (gate)
            {
                Account a = CurrentAccount();
                result = a == null
                    ? Result(ReturnCode.ReturnCodeFailed, "", AccountBaseResult._DefaultPublicIdError)
                    : Result(ReturnCode.ReturnCodeSuccess, a.Profile.PublicId, "Success");
            }
            ahCallBack?.Invoke(result);
        }

        public void RefreshAccessTokenAsync(AccountHelperCallBack ahCallBack)
        {
            AccountBaseResult result;
            lock (gate)
            {
                accounts.TryGetValue(current.Mail ?? "", out Account a);
                if (a == null || a.Suspended || string.IsNullOrEmpty(current.AccessToken))
                {
                    result = Result(ReturnCode.ReturnCodeFailed, "", AccountBaseResult._DefaultRefreshError);
                }
                else
                {
                    current.AccessToken = NewToken(current);
                    result = Result(ReturnCode.ReturnCodeSuccess, current.AccessToken, "Success");
                }
            }
            ahCallBack?.Invoke(result);
        }

        public void GetUserPaidTypeAsync(AccountHelperCallBack ahCallBack)
        {
            AccountBaseResult result;
            lock (gate)
            {
                Account a = CurrentAccount();
                result = a == null
                    ? Result(ReturnCode.ReturnCodeFailed, PaidType(""), AccountBaseResult._DefaultPaidTypeError)
                    : Result(ReturnCode.ReturnCodeSuccess, PaidType(a.Role), "Success");
            }
            ahCallBack?.Invoke(result);
        }

        public void GetRegisterDeviceListAsync(AccountHelperCallBack ahCallBack)
        {
            AccountBaseResult result;
            lock (gate)
            {
                Account a = CurrentAccount();
                result = a == null
                    ? Result(ReturnCode.ReturnCodeFailed, null, AccountBaseResult._DefaultGetRegisterDeviceListError)
                    : Result(ReturnCode.ReturnCodeSuccess, new List<RegisterDeviceData>(a.Devices), "Success");
            }
            ahCallBack?.Invoke(result);
        }

        public void RegisterDeviceAsync(RegisterDeviceData regDeviceData, AccountHelperCallBack ahCallBack)
        {
            AccountBaseResult result;
            lock (gate)
            {
                Account a = CurrentAccount();
                if (a == null || regDeviceData == null || string.IsNullOrEmpty(regDeviceData.SN))
                {
                    result = Result(ReturnCode.ReturnCodeFailed, null, AccountBaseResult._DefaultIsValidDeviceError);
                }
                else
                {
                    string now = DateTime.UtcNow.ToString("o");
                    // One device per account and device type: registering this one removes the others (the "kick other device" notice).
                    a.Devices.RemoveAll(d => d.SN == regDeviceData.SN || d.Type == regDeviceData.Type);
                    var device = new RegisterDeviceData { SN = regDeviceData.SN, Name = regDeviceData.Name, Type = regDeviceData.Type, CreatedTime = now, UpdatedTime = now };
                    a.Devices.Add(device);
                    result = Result(ReturnCode.ReturnCodeSuccess, device, "Success");
                }
            }
            ahCallBack?.Invoke(result);
        }

        public void DeleteDeviceAsync(string deviceSN, AccountHelperCallBack ahCallBack)
        {
            AccountBaseResult result;
            lock (gate)
            {
                Account a = CurrentAccount();
                bool removed = a != null && a.Devices.RemoveAll(d => d.SN == deviceSN) > 0;
                result = removed
                    ? Result(ReturnCode.ReturnCodeSuccess, true, "Success")
                    : Result(ReturnCode.ReturnCodeFailed, false, AccountBaseResult._DefaultDeleteDeviceError);
            }
            ahCallBack?.Invoke(result);
        }
    }
}
