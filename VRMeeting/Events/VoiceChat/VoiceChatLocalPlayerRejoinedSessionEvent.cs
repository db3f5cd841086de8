/*
 * Empty marker type with no fields and no constructor logic.
 */
namespace VRMeeting.Events.VoiceChat
{
    public class VoiceChatLocalPlayerRejoinedSessionEvent
    {
        public VoiceChatLocalPlayerRejoinedSessionEvent()
        {
        }
    }
}
