/*
 * Names the affected user through userId, kept apart from senderPlayerId, which identifies who
 * sent the event.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerCancelUserJoinRoomRequestEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string userId;

        public VRMeetingMultiplayerCancelUserJoinRoomRequestEvent(string senderPlayerId, string userId) : base(senderPlayerId)
        {
            this.userId = userId;
        }
    }
}
