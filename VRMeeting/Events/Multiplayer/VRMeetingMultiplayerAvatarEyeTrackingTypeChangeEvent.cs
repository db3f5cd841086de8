/*
 * Carries the sender's player ID together with a LanneVo.EyeTrackingType value, both stored once
 * in the constructor and read-only after that.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerAvatarEyeTrackingTypeChangeEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly LanneVo.EyeTrackingType eyeTrackingType;
        public VRMeetingMultiplayerAvatarEyeTrackingTypeChangeEvent(string senderPlayerId, LanneVo.EyeTrackingType eyeTrackingType) 
            : base(senderPlayerId)
        {
            this.eyeTrackingType = eyeTrackingType;
        }
    }
}
