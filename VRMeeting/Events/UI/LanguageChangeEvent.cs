/*
 * Carries the new language code as one readonly string.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The app's language changed to the given language code.
    /// </summary>
    public class LanguageChangeEvent
    {
        public readonly string langCode;

        public LanguageChangeEvent(string language)
        {
            // Stores the language argument as the code.
            this.langCode = language;
        }
    }
}
