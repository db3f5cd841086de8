/*
 * Carries the picked language code from the selection canvas as one readonly string.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The user picked a language on the language selection canvas (its language code).
    /// </summary>
    public class LanguageSelectEvent
    {
        /// <summary>
        /// Set once by the constructor.
        /// </summary>
        public readonly string langCode;

        public LanguageSelectEvent(string langCode)
        {
            this.langCode = langCode;
        }
    }
}
