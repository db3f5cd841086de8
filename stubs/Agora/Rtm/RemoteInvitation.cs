// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public class RemoteInvitation
    {
        readonly string callerId;
        string response = "";
        internal readonly LocalInvitation local;
        internal readonly RtmCallManager callerManager;

        internal RemoteInvitation(string callerId, LocalInvitation local, RtmCallManager callerManager)
        {
            this.callerId = callerId;
            this.local = local;
            this.callerManager = callerManager;
        }

        public string GetCallerId() { return callerId; }
        public string GetContent() { return local.GetContent(); }
        public void SetResponse(string response) { this.response = response; }
        public string GetResponse() { return response; }
    }
}
