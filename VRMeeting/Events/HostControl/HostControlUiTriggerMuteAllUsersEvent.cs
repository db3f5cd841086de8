/*
 * Carries one flag that covers the whole room, true to mute and false to unmute, so no player id
 * is needed.
 */
namespace VRMeeting.Events.HostControl
{
    /// <summary>
    /// The host mutes (or unmutes) every participant from the host control menu.
    /// </summary>
    public class HostControlUiTriggerMuteAllUsersEvent
    {
        public readonly bool Mute;

        public HostControlUiTriggerMuteAllUsersEvent(bool inMute)
        {
            Mute = inMute;
        }
    }
}
