/*
 * Carries a content window GUID and an integer volume; no range is enforced, so any int value is
 * stored as sent.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerPptContentWindowChangeVolumeEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        public readonly int volume;

        public VRMeetingMultiplayerPptContentWindowChangeVolumeEvent(
            string senderPlayerId
            , string inGuid
            , int volume)
            : base(senderPlayerId)
        {
            this.guid = inGuid;
            this.volume = volume;
        }
    }
}
