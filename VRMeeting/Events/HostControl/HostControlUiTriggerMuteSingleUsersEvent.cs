/*
 * Carries a target player id and a mute flag, both readonly after construction.
 */
namespace VRMeeting.Events.HostControl
{
    /// <summary>
    /// The host mutes (or unmutes) one participant from the host control menu.
    /// </summary>
    public class HostControlUiTriggerMuteSingleUsersEvent
    {
        /// <summary>
        /// The constructor does not check the id, so a null or empty value passes straight through.
        /// </summary>
        public readonly string PlayerId;
        public readonly bool IsMute;

        public HostControlUiTriggerMuteSingleUsersEvent(string inPlayerId, bool inMute)
        {
            PlayerId = inPlayerId;
            IsMute = inMute;
        }
    }
}
