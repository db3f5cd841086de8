/*
 * Carries one flag, taken from the constructor's inAllow parameter, stating whether the sender now
 * allows permission requests.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly bool allowPermissionRequest;

        public VRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent(string senderPlayerId, bool inAllow)
            : base(senderPlayerId)
        {
            allowPermissionRequest = inAllow;
        }
    }
}
