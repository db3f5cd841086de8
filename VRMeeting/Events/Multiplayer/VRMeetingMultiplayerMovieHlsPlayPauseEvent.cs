/*
 * Carries a screen index, a play-or-pause flag and two long time values, the current playback time
 * and the movie start time; their units are not fixed here, so sender and receiver must agree on
 * them.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerMovieHlsPlayPauseEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly int screenIdx;
        public readonly bool isPlay;
        public readonly long currentTime;
        public readonly long movieStartTime;

        public VRMeetingMultiplayerMovieHlsPlayPauseEvent(string senderPlayerId, int screenIdx, bool isPlay, long currentTime, long movieStartTime) : base(senderPlayerId)
        {
            this.screenIdx = screenIdx;
            this.isPlay = isPlay;
            this.currentTime = currentTime;
            this.movieStartTime = movieStartTime;
        }
    }
}
