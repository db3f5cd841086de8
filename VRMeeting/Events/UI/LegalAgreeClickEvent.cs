/*
 * One flag tells listeners whether the user agreed.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The user agreed to (or declined) the legal information on the legal menu.
    /// </summary>
    public class LegalAgreeClickEvent
    {
        /// <summary>
        /// True agrees, false declines; writable, not readonly.
        /// </summary>
        public bool isAgree;

        public LegalAgreeClickEvent(bool isAgree)
        {
            this.isAgree = isAgree;
        }
    }
}
