/*
 * Pairs a player id with that player's SessionAudioInfo from CommonComponent, both read-only after
 * the constructor sets them.
 */
using CommonComponent;

namespace VRMeeting.Events.VoiceChat
{
    public class VoiceChatOtherPlayerJoinedSessionEvent
    {
        public readonly string playerId;
        public readonly SessionAudioInfo audioSessionInfo;

        public VoiceChatOtherPlayerJoinedSessionEvent(string playerId, SessionAudioInfo audioSessionInfo)
        {
            this.playerId = playerId;
            this.audioSessionInfo = audioSessionInfo;
        }
    }
}
