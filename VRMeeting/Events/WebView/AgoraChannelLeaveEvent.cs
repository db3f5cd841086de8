/*
 * Carries one channel id; the empty-string initializer is replaced by the constructor argument.
 */
namespace VRMeeting.Events.WebView
{
    public class AgoraChannelLeaveEvent
    {
        public readonly string channelId = "";

        public AgoraChannelLeaveEvent(string channelId)
        {
            this.channelId = channelId;
        }
    }
}
