/*
 * Carries the account id to show when the sign-in menu opens.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The sign-in menu opens, with the account to show in it (empty when none is kept).
    /// </summary>
    public class LoginSocialMsgMenuOpenEvent
    {
        /// <summary>
        /// Readonly, set once by the constructor.
        /// </summary>
        public readonly string viveportId;

        public LoginSocialMsgMenuOpenEvent(string viveportId)
        {
            this.viveportId = viveportId;
        }
    }
}
