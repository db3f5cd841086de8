/*
 * Carries only the id of the player concerned, as one read-only string.
 */
namespace VRMeeting.Events.VoiceChat
{
    public class VoiceChatOtherPlayerLeftSessionEvent 
    {
        public readonly string playerId;

        public VoiceChatOtherPlayerLeftSessionEvent(string playerId)
        {
            this.playerId = playerId;
        }
    }
}
