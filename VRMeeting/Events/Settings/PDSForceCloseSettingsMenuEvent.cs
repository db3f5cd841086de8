/*
 * Carries one read-only flag, restartAppIfNeed, which the constructor requires with no default
 * value.
 */
namespace VRMeeting.Events.Settings
{
    public class PDSForceCloseSettingsMenuEvent
    {
        public readonly bool restartAppIfNeed;

        public PDSForceCloseSettingsMenuEvent(bool restartAppIfNeed)
        {
            this.restartAppIfNeed = restartAppIfNeed;
        }
    }
}
