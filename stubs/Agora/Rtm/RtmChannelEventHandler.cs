// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
using System;

namespace agora_rtm
{
    public class RtmChannelEventHandler
    {
        public Action<int> OnJoinSuccess;
        public Action<int, JOIN_CHANNEL_ERR> OnJoinFailure;
        public Action<int, LEAVE_CHANNEL_ERR> OnLeave;
        public Action<int, RtmChannelAttribute[], int> OnAttributesUpdated;
        public Action<int, string, TextMessage> OnMessageReceived;
        public Action<int, RtmChannelMember[], int, GET_MEMBERS_ERR> OnGetMembers;
        public Action<int, int> OnMemberCountUpdated;
        public Action<int, RtmChannelMember> OnMemberJoined;
        public Action<int, RtmChannelMember> OnMemberLeft;
    }
}
