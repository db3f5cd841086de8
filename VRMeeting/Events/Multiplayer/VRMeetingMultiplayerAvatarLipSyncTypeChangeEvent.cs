/*
 * Pairs the sender's player ID with a LanneVo.LipSyncType value, both set once in the constructor
 * and never changed.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerAvatarLipSyncTypeChangeEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly LanneVo.LipSyncType lipSyncType;

        public VRMeetingMultiplayerAvatarLipSyncTypeChangeEvent(string senderPlayerId, LanneVo.LipSyncType lipSyncType)
            : base(senderPlayerId)
        {
            this.lipSyncType = lipSyncType;
        }
    }
}
