/*
 * Carries a screen index and an integer volume; no range is imposed on either, so any int value is
 * stored as sent.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerMovieHlsVolumeEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly int screenIdx;
        public readonly int volume;

        public VRMeetingMultiplayerMovieHlsVolumeEvent(string senderPlayerId, int screenIdx, int volume) : base(senderPlayerId)
        {
            this.screenIdx = screenIdx;
            this.volume = volume;
        }
    }
}
