/*
 * Base class for the account backends. It keeps the signed-in profile, the current tokens and the
 * token expiry as protected state that subclasses fill. Every network operation is abstract and
 * reports back through an AccountHelperCallBack. The shared logic only covers expiry checks and
 * sign-out. All expiry tests go through IsTokenExpired, so a subclass that overrides it changes
 * every IsLastLoginExpired overload too.
 */
using System.Collections.Generic;

namespace CommonComponent
{
    /// <summary>
    /// Base of the account handlers behind SocialManager: the signed-in account, its tokens and expiry, and the
    /// sign-in, token, paid type and device calls each handler answers.
    /// </summary>
    public abstract class IAccountHandler
    {
        // Refresh the access token at most this often (milliseconds).
        protected static readonly long _RefreshTokenPeriod = 60 * 1000;
        // Public name given to a profile that has none.
        protected const string _FakePbName = "Guest";

        /// <summary>
        /// Never null in the base, so IsLastLoginExpired always hands out a profile object, even
        /// before any sign-in.
        /// </summary>
        protected AccountProfile m_AccountProfile = new AccountProfile();
        /// <summary>
        /// Starts null; the base only passes it out, and any value comes from a subclass.
        /// </summary>
        protected AccountProfile m_ViveportLoginUser;
        protected string m_CurrentAccessToken = "";
        protected string m_CurrentRereshToken = "";
        protected string m_CurrentUserId = "";
        protected string m_CurrentAccountId = "";
        /// <summary>
        /// Starts at 0 and is compared with AccountAuthUtility.GetTimestamp, so a handler that has
        /// never signed in counts as expired once that timestamp is above 0.
        /// </summary>
        protected long m_nTokenExpiredTime;
        protected long m_nLastRefreshTime;
        protected bool m_bLastLoginByVieport;
        protected bool m_bSaveAccToken = true;
        protected int m_nAsyncDelay = 100;

        public virtual void Init()
        {
        }

        public abstract void SigninByMailAsync(string mail, string pwd, AccountHelperCallBack ahCallBack, bool KeepInfo = false);
        public abstract void SigninByViveportUser(AccountHelperCallBack ahCallBack);
        public abstract void GetPublicIdAsync(AccountHelperCallBack ahCallBack);
        public abstract void RefreshAccessTokenAsync(AccountHelperCallBack ahCallBack);
        public abstract void GetUserPaidTypeAsync(AccountHelperCallBack ahCallBack);
        public abstract void RegisterDeviceAsync(RegisterDeviceData regDeviceData, AccountHelperCallBack ahCallBack);
        public abstract void GetRegisterDeviceListAsync(AccountHelperCallBack ahCallBack);
        public abstract void IsDeviceValidAsync(string deviceSN, AccountHelperCallBack ahCallBack);
        public abstract void DeleteDeviceAsync(string deviceSN, AccountHelperCallBack ahCallBack);

        /// <summary>
        /// The profile is handed out whether or not the token has expired; the return value tells
        /// which.
        /// </summary>
        public virtual bool IsLastLoginExpired(out AccountProfile acProfile)
        {
            acProfile = m_AccountProfile;
            return IsTokenExpired();
        }

        public virtual bool IsLastLoginExpired(out List<AccountProfile> accProfiles, out AccountProfile viveportLoginUserProfile)
        {
            // The base always returns a new list with exactly one entry, the current profile.
            accProfiles = new List<AccountProfile> { m_AccountProfile };
            viveportLoginUserProfile = m_ViveportLoginUser;
            return IsTokenExpired();
        }

        public virtual bool IsLastLoginExpired(out List<AccountProfile> accProfiles, out AccountProfile viveportLoginUserProfile, out bool bViveportUserChanged)
        {
            // The base never reports a changed Viveport user, then defers to the two-out overload.
            bViveportUserChanged = false;
            return IsLastLoginExpired(out accProfiles, out viveportLoginUserProfile);
        }

        public virtual bool IsTokenExpired()
        {
            // Strictly greater: at the exact expiry timestamp the token still counts as valid.
            return AccountAuthUtility.GetTimestamp() > m_nTokenExpiredTime;
        }

        public virtual void SignOut()
        {
            // Only the tokens and the expiry are cleared; the user id, account id and profile
            // stay. Zeroing the expiry makes IsTokenExpired true for any later timestamp above 0.
            m_CurrentAccessToken = "";
            m_CurrentRereshToken = "";
            m_nTokenExpiredTime = 0;
        }

        public virtual bool IsLocalEnvironment()
        {
            return false;
        }

        public virtual string GetAccessToken()
        {
            return m_CurrentAccessToken;
        }
    }
}
