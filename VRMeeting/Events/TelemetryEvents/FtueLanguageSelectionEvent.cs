/*
 * Carries one read-only language code string, stored exactly as passed, with no validation or null
 * check.
 */
namespace VRMeeting.Events.TelemetryEvents
{
    public class FtueLanguageSelectionEvent
    {
        public readonly string languageCode;

        public FtueLanguageSelectionEvent(string languageCode)
        {
            this.languageCode = languageCode;
        }
    }
}
