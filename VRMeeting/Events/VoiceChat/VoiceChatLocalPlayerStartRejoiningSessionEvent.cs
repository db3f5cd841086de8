/*
 * Carries the current and maximum retry counts as two read-only integers, for example 2 and 5,
 * stored exactly as passed.
 */
namespace VRMeeting.Events.VoiceChat
{
    public class VoiceChatLocalPlayerStartRejoiningSessionEvent
    {
        public readonly int currentRetryCount;
        public readonly int maxRetryCount;

        public VoiceChatLocalPlayerStartRejoiningSessionEvent(int currentRetryCount, int maxRetryCount)
        {
            this.currentRetryCount = currentRetryCount;
            this.maxRetryCount = maxRetryCount;
        }
    }
}
