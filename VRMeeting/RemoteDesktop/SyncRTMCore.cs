/*
 * Owns one RTM client for this behaviour. InitCore builds a handler whose login results go to the
 * caller's callbacks and whose peer messages are raised as OnPeerMessageReceived, then creates the
 * client and logs in. Channels and messages come from that client, and UnInit logs out and drops
 * it. Calling InitCore again tears the previous client down first, so only one client is live at a
 * time. Until InitCore has run, the channel and send calls log an error and return null or
 * nothing.
 */
using agora_rtm;
using UnityEngine;

namespace VRMeeting.RemoteDesktop
{
    /// <summary>
    /// Sync RTM Core, owns the rtm client: login, channels, peer messages
    /// </summary>
    public class SyncRTMCore : MonoBehaviour
    {
        /// <summary>
        /// Peer message event args
        /// </summary>
        public class PeerMessageEventArgs : System.EventArgs
        {
            /// <summary>
            /// sender rtm user id
            /// </summary>
            public string PeerId { get; private set; }

            /// <summary>
            /// message text (json)
            /// </summary>
            public string JsonData { get; private set; }

            /// <summary>
            /// constructor
            /// </summary>
            public PeerMessageEventArgs(string peerId, string jsonData)
            {
                this.PeerId = peerId;
                this.JsonData = jsonData;
            }
        }

        /// <summary>
        /// raised when a peer message arrives
        /// </summary>
        public event System.EventHandler<PeerMessageEventArgs> OnPeerMessageReceived;

        /// <summary>
        /// Set by InitCore and cleared by UnInit; the methods below check it for null before they
        /// touch the client.
        /// </summary>
        private RtmClient rtmClient = null;
        private RtmClientEventHandler clientEventHandler = null;

        /// <summary>
        /// Init rtm client and login
        /// </summary>
        public void InitCore(string userId, string appId, string token, System.Action successCallback, System.Action failCallback)
        {
            // Re-init: the old client is logged out and disposed before a new handler and client
            // replace it.
            if (this.rtmClient != null)
            {
                this.UnInit();
            }

            this.clientEventHandler = new RtmClientEventHandler();
            // The lambdas capture userId and the two callbacks, so each InitCore call reports to
            // its own caller. Login results arrive through the handler after Login is called, not
            // as a return value of InitCore.
            this.clientEventHandler.OnLoginSuccess = (int id) =>
            {
                // Logs the masked form from GetHideString rather than the raw user id.
                Debug.Log("[SyncRTMCore] OnLoginSuccess " + SyncRTMUtils.GetHideString(userId));
                successCallback?.Invoke();
            };
            this.clientEventHandler.OnLoginFailure = (int id, LOGIN_ERR_CODE errorCode) =>
            {
                Debug.LogError("[SyncRTMCore] OnLoginFailure " + errorCode);
                failCallback?.Invoke();
            };
            this.clientEventHandler.OnMessageReceivedFromPeer = (int id, string peerId, TextMessage message) =>
            {
                // Only the message text is forwarded, paired with the sender id; subscribers do
                // the parsing.
                this.OnPeerMessageReceived?.Invoke(this, new PeerMessageEventArgs(peerId, message.GetText()));
            };

            this.rtmClient = new RtmClient(appId, this.clientEventHandler);
            this.rtmClient.Login(token, userId);
        }

        /// <summary>
        /// Logout and release the client
        /// </summary>
        public void UnInit()
        {
            if (this.rtmClient == null)
            {
                return;
            }

            // Logout runs while the client still exists, and Dispose follows. Both fields are then
            // cleared, so the guards see no client and a later InitCore starts fresh.
            this.rtmClient.Logout();
            this.rtmClient.Dispose();
            this.rtmClient = null;
            this.clientEventHandler = null;
        }

        /// <summary>
        /// Create a channel
        /// </summary>
        public RtmChannel CreateChannel(string channelName, RtmChannelEventHandler channelEventHandler)
        {
            if (this.rtmClient == null)
            {
                Debug.LogError("[SyncRTMCore] CreateChannel rtm client is null");
                return null;
            }

            return this.rtmClient.CreateChannel(channelName, channelEventHandler);
        }

        /// <summary>
        /// Create a text message
        /// </summary>
        public IMessage CreateMessage(string text)
        {
            return this.rtmClient.CreateMessage(text);
        }

        /// <summary>
        /// Send text to a peer
        /// </summary>
        public void SendPeerMessage(string peerId, string text)
        {
            if (this.rtmClient == null)
            {
                Debug.LogError("[SyncRTMCore] SendPeerMessage rtm client is null");
                return;
            }

            // A new message object is created from the same client for every send.
            this.rtmClient.SendMessageToPeer(peerId, this.rtmClient.CreateMessage(text));
        }

        /// <summary>
        /// Get a user's attributes; the client keeps no user attributes, so a logged-in query answers an empty list
        /// </summary>
        public void GetUserAttributes(string userId, System.Action<string, RtmAttribute[], int, ATTRIBUTE_OPERATION_ERR> callback)
        {
            // The callback runs before this method returns in both branches, always with an empty
            // array and 0. Only the error code tells whether a client exists.
            if (this.rtmClient == null)
            {
                callback?.Invoke(userId, new RtmAttribute[0], 0, ATTRIBUTE_OPERATION_ERR.ATTRIBUTE_OPERATION_ERR_NOT_LOGGEDIN);
                return;
            }

            callback?.Invoke(userId, new RtmAttribute[0], 0, ATTRIBUTE_OPERATION_ERR.ATTRIBUTE_OPERATION_ERR_OK);
        }
    }
}
