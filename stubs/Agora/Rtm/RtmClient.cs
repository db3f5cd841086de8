// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
// The answers to login, attributes and online-status queries come a network's latency after the call (RtmHub.Answer).
using System;
using System.Threading;

namespace agora_rtm
{
    public class RtmClient : IDisposable
    {
        static int lastId;
        static long lastRequestId;
        internal readonly int Id;
        internal readonly RtmClientEventHandler Handler;
        internal RtmCallManager CallManager;
        internal string UserId;
        readonly string appId;
        bool loggedIn;

        public RtmClient(string appId, RtmClientEventHandler eventHandler)
        {
            this.appId = appId;
            Handler = eventHandler ?? new RtmClientEventHandler();
            Id = Interlocked.Increment(ref lastId);
        }

        internal bool IsLoggedIn => loggedIn;

        public int SetLogFile(string filePath)
        {
            // Ignores the path and writes no log, unlike the SDK, which logs to that file.
            return 0;
        }

        public int Login(string token, string userId)
        {
            if (string.IsNullOrEmpty(appId) || string.IsNullOrEmpty(token) || string.IsNullOrEmpty(userId))
            {
                RtmHub.Answer(() => Handler.OnLoginFailure?.Invoke(Id, LOGIN_ERR_CODE.LOGIN_ERR_INVALID_ARGUMENT));
                return (int)LOGIN_ERR_CODE.LOGIN_ERR_INVALID_ARGUMENT;
            }
            if (loggedIn)
            {
                RtmHub.Answer(() => Handler.OnLoginFailure?.Invoke(Id, LOGIN_ERR_CODE.LOGIN_ERR_ALREADY_LOGIN));
                return (int)LOGIN_ERR_CODE.LOGIN_ERR_ALREADY_LOGIN;
            }
            UserId = userId;
            if (!RtmHub.SignIn(this))
            {
                RtmHub.Answer(() => Handler.OnLoginFailure?.Invoke(Id, LOGIN_ERR_CODE.LOGIN_ERR_REJECTED));
                return (int)LOGIN_ERR_CODE.LOGIN_ERR_REJECTED;
            }
            loggedIn = true;
            RtmHub.Answer(() =>
            {
                Handler.OnConnectionStateChanged?.Invoke(Id, CONNECTION_STATE.CONNECTION_STATE_CONNECTED, CONNECTION_CHANGE_REASON.CONNECTION_CHANGE_REASON_LOGIN_SUCCESS);
                Handler.OnLoginSuccess?.Invoke(Id);
            });
            return 0;
        }

        public int Logout()
        {
            if (!loggedIn) return 0;
            CallManager?.DropAll();
            foreach (RtmChannel ch in RtmHub.ChannelsOf(this)) ch.Leave();
            RtmHub.SignOut(this);
            loggedIn = false;
            // Both callbacks run before Logout returns, whereas the SDK reports the logout
            // asynchronously.
            Handler.OnConnectionStateChanged?.Invoke(Id, CONNECTION_STATE.CONNECTION_STATE_DISCONNECTED, CONNECTION_CHANGE_REASON.CONNECTION_CHANGE_REASON_LOGOUT);
            Handler.OnLogout?.Invoke(Id);
            return 0;
        }

        public RtmChannel CreateChannel(string channelId, RtmChannelEventHandler channelEventHandler)
        {
            return new RtmChannel(this, channelId, channelEventHandler);
        }

        public RtmCallManager GetRtmCallManager(RtmCallEventHandler callEventHandler)
        {
            CallManager = new RtmCallManager(this, callEventHandler);
            return CallManager;
        }

        public TextMessage CreateMessage(string text)
        {
            return new TextMessage(text);
        }

        public int SendMessageToPeer(string peerId, IMessage message)
        {
            long requestId = Interlocked.Increment(ref lastRequestId);
            RtmClient peer = RtmHub.Find(peerId);
            if (!loggedIn || peer == null)
            {
                Handler.OnSendMessageResult?.Invoke(Id, requestId, loggedIn ? PEER_MESSAGE_ERR_CODE.PEER_MESSAGE_ERR_PEER_UNREACHABLE : PEER_MESSAGE_ERR_CODE.PEER_MESSAGE_ERR_NOT_LOGGEDIN);
                return 0;
            }
            // Delivery and the result both happen at once on the caller's thread, whereas the SDK
            // raises these callbacks asynchronously.
            peer.Handler.OnMessageReceivedFromPeer?.Invoke(peer.Id, UserId, new TextMessage(message.GetText()));
            Handler.OnSendMessageResult?.Invoke(Id, requestId, PEER_MESSAGE_ERR_CODE.PEER_MESSAGE_ERR_OK);
            return 0;
        }

        public int QueryPeersOnlineStatus(string[] peerIds, ref long requestId)
        {
            requestId = Interlocked.Increment(ref lastRequestId);
            var statuses = new PeerOnlineStatus[peerIds.Length];
            for (int i = 0; i < peerIds.Length; i++)
            {
                bool online = RtmHub.Find(peerIds[i]) != null;
                statuses[i] = new PeerOnlineStatus
                {
                    peerId = peerIds[i],
                    isOnline = online,
                    onlineState = online ? PEER_ONLINE_STATE.PEER_ONLINE_STATE_ONLINE : PEER_ONLINE_STATE.PEER_ONLINE_STATE_OFFLINE,
                };
            }
            long id = requestId;
            QUERY_PEERS_ONLINE_STATUS_ERR err = loggedIn ? QUERY_PEERS_ONLINE_STATUS_ERR.QUERY_PEERS_ONLINE_STATUS_ERR_OK : QUERY_PEERS_ONLINE_STATUS_ERR.QUERY_PEERS_ONLINE_STATUS_ERR_NOT_LOGGEDIN;
            RtmHub.Answer(() => Handler.OnQueryPeersOnlineStatusResult?.Invoke(Id, id, statuses, statuses.Length, err));
            return 0;
        }

        public int GetChannelAttributes(string channelId, ref long requestId)
        {
            requestId = Interlocked.Increment(ref lastRequestId);
            long id = requestId;
            RtmChannelAttribute[] attrs = RtmHub.Attributes(channelId);
            ATTRIBUTE_OPERATION_ERR err = loggedIn ? ATTRIBUTE_OPERATION_ERR.ATTRIBUTE_OPERATION_ERR_OK : ATTRIBUTE_OPERATION_ERR.ATTRIBUTE_OPERATION_ERR_NOT_LOGGEDIN;
            RtmHub.Answer(() => Handler.OnGetChannelAttributesResult?.Invoke(Id, id, attrs, attrs.Length, err));
            return 0;
        }

        public int AddOrUpdateChannelAttributes(string channelId, RtmChannelAttribute[] attributes, bool enableNotificationToChannelMembers, ref long requestId)
        {
            requestId = Interlocked.Increment(ref lastRequestId);
            long id = requestId;
            if (!loggedIn)
            {
                RtmHub.Answer(() => Handler.OnSetChannelAttributesResult?.Invoke(Id, id, ATTRIBUTE_OPERATION_ERR.ATTRIBUTE_OPERATION_ERR_NOT_LOGGEDIN));
                return 0;
            }
            RtmHub.SetAttributes(channelId, attributes, UserId);
            RtmHub.Answer(() => Handler.OnSetChannelAttributesResult?.Invoke(Id, id, ATTRIBUTE_OPERATION_ERR.ATTRIBUTE_OPERATION_ERR_OK));
            if (enableNotificationToChannelMembers)
            {
                foreach (RtmChannel member in RtmHub.Members(channelId))
                {
                    RtmChannelAttribute[] all = RtmHub.Attributes(channelId);
                    RtmHub.Answer(() => member.Handler.OnAttributesUpdated?.Invoke(member.Client.Id, all, all.Length));
                }
            }
            return 0;
        }

        public void Dispose()
        {
            Logout();
        }
    }
}
