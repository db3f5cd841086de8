/*
 * Carries a target player id and a lock flag, both fixed when the event is built.
 */
namespace VRMeeting.Events.HostControl
{
    /// <summary>
    /// The host locks (or frees) one participant to his seat from the host control menu.
    /// </summary>
    public class HostControlUiTriggerLockToSeatSingleUserEvent
    {
        /// <summary>
        /// Stored as given, so a null or empty id reaches listeners unchanged.
        /// </summary>
        public readonly string PlayerId;
        public readonly bool IsLock;

        public HostControlUiTriggerLockToSeatSingleUserEvent(string inPlayerId, bool inLock)
        {
            PlayerId = inPlayerId;
            IsLock = inLock;
        }
    }
}
