// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public class RtmChannelMember
    {
        readonly string userId;
        readonly string channelId;

        public RtmChannelMember(string userId, string channelId)
        {
            this.userId = userId;
            this.channelId = channelId;
        }

        public string GetUserId() { return userId; }
        public string GetChannelId() { return channelId; }
    }
}
