/*
 * Starts a screen fade, 0.3 seconds out and 0.3 seconds back in, each time a group teleport
 * request event arrives. It only reacts while enabled, because the listener is added in OnEnable
 * and removed in OnDisable.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.HostControl;

namespace VRMeeting.GroupTeleport
{
    /// <summary>
    /// While the user is in the meeting room: when the host teleports the group, the screen fades out and back in
    /// around the jump.
    /// </summary>
    public class GroupTeleportScreenFadingDevice : MonoBehaviour
    {
        private const float FadeOutDuration = 0.3f;
        private const float FadeInDuration = 0.3f;

        private void OnEnable()
        {
            // HostControlDevice raises this event for the host's own jump and again on every
            // client that receives a group teleport message, so each of them fades.
            EventBus.StartListeningEvent<HostControlBeRequestedToGroupTeleportEvent>(OnBeRequestedToGroupTeleport);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<HostControlBeRequestedToGroupTeleportEvent>(OnBeRequestedToGroupTeleport);
        }

        private void OnBeRequestedToGroupTeleport(HostControlBeRequestedToGroupTeleportEvent inEvent)
        {
            VRMeetingScreenFaderManager.instance.AddScreenFader(this, FadeOutDuration, FadeInDuration);
        }
    }
}
