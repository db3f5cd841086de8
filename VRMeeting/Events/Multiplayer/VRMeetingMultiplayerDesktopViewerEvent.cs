/*
 * Carries only the sender's player ID; the event type is the whole message.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerDesktopViewerEvent : VRMeetingMultiplayerBaseEvent
    {
        public VRMeetingMultiplayerDesktopViewerEvent(string senderPlayerId) : base(senderPlayerId)
        {
        }
    }
}
