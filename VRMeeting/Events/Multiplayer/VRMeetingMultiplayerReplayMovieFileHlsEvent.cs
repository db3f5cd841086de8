/*
 * Carries no payload beyond the sender's player ID, so the type alone asks for the replay.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerReplayMovieFileHlsEvent : VRMeetingMultiplayerBaseEvent
    {
        public VRMeetingMultiplayerReplayMovieFileHlsEvent(string senderPlayerId) : base(senderPlayerId)
        {
        }
    }
}
