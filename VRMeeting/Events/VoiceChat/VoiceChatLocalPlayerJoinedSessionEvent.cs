/*
 * Data-free message; the constructor is empty and nothing is stored.
 */
namespace VRMeeting.Events.VoiceChat
{
    public class VoiceChatLocalPlayerJoinedSessionEvent
    {
        public VoiceChatLocalPlayerJoinedSessionEvent()
        {
        }
    }
}
