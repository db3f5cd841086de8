/*
 * Carries a single on-or-off flag for screen capture next to the sender's player ID, fixed at
 * construction.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerEnableScreenCaptureEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly bool isEnable;

        public VRMeetingMultiplayerEnableScreenCaptureEvent(string senderPlayerId, bool isEnable) : base(senderPlayerId)
        {
            this.isEnable = isEnable;
        }
    }
}
