// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
// The answers to a join and the members' news (joined, left, count, member list) come a network's latency after the
// call (RtmHub.Answer).
using System;
using System.Collections.Generic;
using System.Linq;

namespace agora_rtm
{
    public class RtmChannel : IDisposable
    {
        internal readonly RtmClient Client;
        internal readonly string Name;
        internal readonly RtmChannelEventHandler Handler;
        bool joined;

        internal RtmChannel(RtmClient client, string name, RtmChannelEventHandler handler)
        {
            Client = client;
            Name = name;
            Handler = handler ?? new RtmChannelEventHandler();
        }

        public int Join()
        {
            if (!Client.IsLoggedIn || joined)
            {
                JOIN_CHANNEL_ERR err = joined ? JOIN_CHANNEL_ERR.JOIN_CHANNEL_ERR_ALREADY_JOINED : JOIN_CHANNEL_ERR.JOIN_CHANNEL_ERR_NOT_LOGGEDIN;
                RtmHub.Answer(() => Handler.OnJoinFailure?.Invoke(Client.Id, err));
                return 0;
            }
            joined = true;
            List<RtmChannel> others = RtmHub.Join(this);
            RtmHub.Answer(() =>
            {
                Handler.OnJoinSuccess?.Invoke(Client.Id);
                Handler.OnMemberCountUpdated?.Invoke(Client.Id, others.Count + 1);
            });
            foreach (RtmChannel other in others)
            {
                RtmHub.Answer(() =>
                {
                    other.Handler.OnMemberJoined?.Invoke(other.Client.Id, new RtmChannelMember(Client.UserId, Name));
                    other.Handler.OnMemberCountUpdated?.Invoke(other.Client.Id, others.Count + 1);
                });
            }
            return 0;
        }

        public int Leave()
        {
            if (!joined)
            {
                Handler.OnLeave?.Invoke(Client.Id, LEAVE_CHANNEL_ERR.LEAVE_CHANNEL_ERR_NOT_IN_CHANNEL);
                return 0;
            }
            joined = false;
            List<RtmChannel> others = RtmHub.Leave(this);
            // Raised before Leave returns, whereas the SDK raises OnLeave asynchronously.
            Handler.OnLeave?.Invoke(Client.Id, LEAVE_CHANNEL_ERR.LEAVE_CHANNEL_ERR_OK);
            foreach (RtmChannel other in others)
            {
                RtmHub.Answer(() =>
                {
                    other.Handler.OnMemberLeft?.Invoke(other.Client.Id, new RtmChannelMember(Client.UserId, Name));
                    other.Handler.OnMemberCountUpdated?.Invoke(other.Client.Id, others.Count);
                });
            }
            return 0;
        }

        public int SendMessage(IMessage message)
        {
            if (!joined) return (int)PEER_MESSAGE_ERR_CODE.PEER_MESSAGE_ERR_FAILURE;
            foreach (RtmChannel other in RtmHub.Members(Name).Where(c => c != this))
            {
                // Members get the message synchronously and the sender hears no result, whereas
                // the SDK delivers asynchronously and reports the send back to the sender.
                other.Handler.OnMessageReceived?.Invoke(other.Client.Id, Client.UserId, new TextMessage(message.GetText()));
            }
            return 0;
        }

        public int GetMembers()
        {
            RtmChannelMember[] list = RtmHub.Members(Name).Select(c => new RtmChannelMember(c.Client.UserId, Name)).ToArray();
            GET_MEMBERS_ERR err = joined ? GET_MEMBERS_ERR.GET_MEMBERS_ERR_OK : GET_MEMBERS_ERR.GET_MEMBERS_ERR_FAILURE;
            RtmHub.Answer(() => Handler.OnGetMembers?.Invoke(Client.Id, list, list.Length, err));
            return 0;
        }

        public void Dispose()
        {
            if (joined) Leave();
        }
    }
}
