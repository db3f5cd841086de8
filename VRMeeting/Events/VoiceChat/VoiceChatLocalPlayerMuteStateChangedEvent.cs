/*
 * Carries the new mute state as one read-only flag set at construction.
 */
namespace VRMeeting.Events.VoiceChat
{
    public class VoiceChatLocalPlayerMuteStateChangedEvent
    {
        public readonly bool isMute;

        public VoiceChatLocalPlayerMuteStateChangedEvent(bool isMute)
        {
            this.isMute = isMute;
        }
    }
}
