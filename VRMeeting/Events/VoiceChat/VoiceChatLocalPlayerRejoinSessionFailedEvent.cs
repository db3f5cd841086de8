/*
 * Holds no data; only its type tells receivers what happened.
 */
namespace VRMeeting.Events.VoiceChat
{
    public class VoiceChatLocalPlayerRejoinSessionFailedEvent
    {
        public VoiceChatLocalPlayerRejoinSessionFailedEvent()
        {
        }
    }
}
