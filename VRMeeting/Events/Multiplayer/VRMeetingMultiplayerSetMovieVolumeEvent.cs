/*
 * Carries one float movie volume with the sender's player ID; the value is stored as given, with
 * no clamping.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerSetMovieVolumeEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly float movie01Volume;

        public VRMeetingMultiplayerSetMovieVolumeEvent(string senderPlayerId, float movie01Volume) : base(senderPlayerId)
        {
            this.movie01Volume = movie01Volume;
        }
    }
}
