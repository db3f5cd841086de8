/*
 * Carries no payload; every instance is an identical bare typed signal.
 */
namespace VRMeeting.Events.VoiceChat
{
    public class VoiceChatLocalPlayerStartedSpeakingEvent
    {
        public VoiceChatLocalPlayerStartedSpeakingEvent()
        {
        }
    }
}
