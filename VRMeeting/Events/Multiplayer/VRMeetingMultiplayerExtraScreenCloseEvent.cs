/*
 * Carries the integer ID of the extra screen to close; no range check is made on it here.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerExtraScreenCloseEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly int screenId;

        public VRMeetingMultiplayerExtraScreenCloseEvent(string senderPlayerId, int screenId) : base(senderPlayerId)
        {
            this.screenId = screenId;
        }
    }
}
