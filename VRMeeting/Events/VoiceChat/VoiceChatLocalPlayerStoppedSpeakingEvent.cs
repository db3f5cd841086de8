/*
 * Built with a parameterless constructor; receivers match on its type.
 */
namespace VRMeeting.Events.VoiceChat
{
    public class VoiceChatLocalPlayerStoppedSpeakingEvent
    {
        public readonly string playerId;

        public VoiceChatLocalPlayerStoppedSpeakingEvent()
        {
        }
    }
}
