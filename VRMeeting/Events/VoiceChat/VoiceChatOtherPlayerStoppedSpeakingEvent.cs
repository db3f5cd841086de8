/*
 * Carries the id of the player concerned; unlike the start message, it has no AudioSource.
 */
namespace VRMeeting.Events.VoiceChat
{
    public class VoiceChatOtherPlayerStoppedSpeakingEvent
    {
        public readonly string playerId;

        public VoiceChatOtherPlayerStoppedSpeakingEvent(string playerId)
        {
            this.playerId = playerId;
        }
    }
}
