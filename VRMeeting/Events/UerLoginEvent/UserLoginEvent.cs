/*
 * Carries the form's three inputs as readonly fields set in the constructor.
 */
namespace VRMeeting.Events.UerLoginEvent
{
    /// <summary>
    /// Sign-in asked from a login form other than the VR menu (account, password, keep the account).
    /// </summary>
    public class UserLoginEvent
    {
        public readonly string userName;
        public readonly string pwd;
        /// <summary>
        /// True asks that the account be kept for next time.
        /// </summary>
        public readonly bool isKeepAccount;

        public UserLoginEvent(string userName, string pwd, bool isKeepAccount)
        {
            this.userName = userName;
            this.pwd = pwd;
            this.isKeepAccount = isKeepAccount;
        }
    }
}
