/*
 * Carries only the id of the player losing the co-host role; the id cannot be changed once it is
 * set.
 */
namespace VRMeeting.Events.HostControl
{
    /// <summary>
    /// The host takes the co-host role back from one participant.
    /// </summary>
    public class HostControlUiTriggerUnAssignCoHostSingleUserEvent
    {
        public readonly string PlayerId;

        public HostControlUiTriggerUnAssignCoHostSingleUserEvent(string inPlayerId)
        {
            PlayerId = inPlayerId;
        }
    }
}
