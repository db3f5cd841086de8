/*
 * Carries the new streaming-mode state as one read-only flag.
 */
namespace VRMeeting.Events 
{
    public class WebViewStreamingModeChangedEvent
    {
        public readonly bool isStreamingMode;

        public WebViewStreamingModeChangedEvent(bool isStreamingMode)
        {
            this.isStreamingMode = isStreamingMode;
        }
    }
}
