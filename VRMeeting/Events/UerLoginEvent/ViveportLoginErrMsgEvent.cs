/*
 * Carries the already localized text and a result code together, both readonly and set once.
 */
namespace VRMeeting.Events.UerLoginEvent
{
    /// <summary>
    /// The sign-in menu shows an error (the localized text and the sign-in result code, -1 for none).
    /// </summary>
    public class ViveportLoginErrMsgEvent
    {
        public readonly string message;
        /// <summary>
        /// Callers pass -1, not null, for no code.
        /// </summary>
        public readonly int errorCode;

        public ViveportLoginErrMsgEvent(string message, int errorCode)
        {
            this.message = message;
            this.errorCode = errorCode;
        }
    }
}
