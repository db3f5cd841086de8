// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public class LocalInvitation
    {
        readonly string calleeId;
        string channelId = "";
        string content = "";
        internal RemoteInvitation remote;

        internal LocalInvitation(string calleeId)
        {
            this.calleeId = calleeId;
        }

        public string GetCalleeId() { return calleeId; }
        public void SetChannelId(string channelId) { this.channelId = channelId; }
        public string GetChannelId() { return channelId; }
        public void SetContent(string content) { this.content = content; }
        public string GetContent() { return content; }
    }
}
