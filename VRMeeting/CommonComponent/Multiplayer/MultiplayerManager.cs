/*
 * Wraps one Photon LoadBalancingClient and turns its callbacks into the app's own connection,
 * lobby and room events, which reach the app through the virtual methods at the end of the class.
 * JoinLobby connects. OnConnectedToMaster then either joins the native lobby or reports the lobby
 * at once, and the room methods send join or create requests whose outcome arrives in OnJoinedRoom
 * or the failure callbacks. The boolean fields track the phase (connecting, lobby, room session,
 * rejoining), and OnDisconnected reads them to report a failed connect, retry or start a rejoin,
 * or report the disconnect. Room messages travel as Photon events whose object-array layout in
 * Send and OnEvent must match, and Update must keep running because it pumps the client.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace CommonComponent.Multiplayer
{
    /// <summary>
    /// Multiplayer manager on Photon: connects to the server, joins the lobby and rooms, rejoins after a drop,
    /// sends and receives room messages, and reports everything through virtual callbacks for the app to override.
    /// </summary>
    public abstract class MultiplayerManager : MonoBehaviour, IConnectionCallbacks, ILobbyCallbacks, IMatchmakingCallbacks, IInRoomCallbacks, IOnEventCallback
    {
        /// <summary>
        /// Event codes tell the three kinds of room event apart in OnEvent; senders and receivers
        /// must use the same values.
        /// </summary>
        private const byte AppMessageEventCode = 1;
        private const byte UnreliableMessageEventCode = 2;
        private const byte ForceLeaveRoomEventCode = 3;
        /// <summary>
        /// A rejoin makes at most this many ReconnectAndRejoin attempts before it is reported as
        /// failed.
        /// </summary>
        private const int MaxRejoinRetryCount = 3;

        /// <summary>
        /// Created by the first JoinLobby and reused for every later connect; it is null until
        /// then, which the public methods check.
        /// </summary>
        private LoadBalancingClient client;
        private ConnectOptions connectOptions;
        private NetworkType networkType = NetworkType.Internet;
        private bool joinNativeLobby = false;
        /// <summary>
        /// True from JoinLobby until the first OnConnectedToMaster or OnDisconnected, so the
        /// connect result is reported once.
        /// </summary>
        private bool isConnecting = false;
        /// <summary>
        /// Set by OnJoinedLobby and cleared on joining a room or on disconnect, so
        /// OnPlayerLeftLobby is reported only for a disconnect while in the lobby.
        /// </summary>
        private bool isInLobbyPhase = false;
        /// <summary>
        /// True when the app itself asked to disconnect. It blocks the automatic rejoin in
        /// OnDisconnected and lets OnLeftRoom report a leave while the client is no longer
        /// connected.
        /// </summary>
        private bool disconnectedByUserLogic = false;
        private bool isRejoining = false;
        /// <summary>
        /// True from a room join until the room is left or a rejoin fails; a connection drop while
        /// it is set starts a rejoin.
        /// </summary>
        private bool isInRoomSession = false;
        /// <summary>
        /// Marks a rejoin started by a resume from pause, so the rejoin's outcome also ends in
        /// OnResume.
        /// </summary>
        private bool isDeviceResume = false;
        private bool wasInRoomBeforePause = false;
        /// <summary>
        /// Counts the attempts of the current rejoin; RetryRejoin raises it before each attempt, so
        /// the first attempt is 1.
        /// </summary>
        private int rejoinRetryCount = 0;
        /// <summary>
        /// The player information last sent to the room; SyncLocalPlayerInfo sends only the fields
        /// that differ from it.
        /// </summary>
        private PlayerInfo sentLocalPlayerInfo;
        /// <summary>
        /// Processors are called in the order they were registered.
        /// </summary>
        private readonly List<Action<MessageInfo>> appMessageProcessors = new List<Action<MessageInfo>>();
        private readonly List<Action<MessageInfo>> unreliableMessageProcessors = new List<Action<MessageInfo>>();

        public ForceLeaveRoomReason LastForceLeaveRoomReason { get; set; }

        #region Unity Method

        /// <summary>
        /// Service dispatches received data to the callbacks below and sends queued operations.
        /// Without this call nothing is sent or received, and every callback runs on the Unity main
        /// thread inside it.
        /// </summary>
        protected virtual void Update()
        {
            if (client != null)
            {
                client.Service();
            }
        }

        protected virtual void OnDestroy()
        {
            if (client != null)
            {
                // The flag is set before disconnecting so that a disconnect callback still
                // reaching this object is not taken as a drop to rejoin after.
                disconnectedByUserLogic = true;
                client.RemoveCallbackTarget(this);
                client.Disconnect();
            }
        }

        #endregion

        #region Connection

        public void SetNetworkType(NetworkType type)
        {
            networkType = type;
        }

        /// <summary>
        /// True to join the server's lobby and receive its room list (to check a room is full before joining it).
        /// </summary>
        public void SetJoinNativeLobby(bool join)
        {
            joinNativeLobby = join;
        }

        /// <summary>
        /// Connects to the server of the options and joins the lobby. The Photon app id is read from its file;
        /// the local server's address and port come from the server settings file when that file is valid.
        /// </summary>
        public void JoinLobby(ConnectOptions options)
        {
            // Kept for the server id that the connect result reports later.
            connectOptions = options;
            AppSettings settings = new AppSettings();
            // A local server is reached directly at its address and port without the name server;
            // a cloud server is chosen by pinning the region mapped from its server id.
            if (options.serverId == ServerId.SERVER_ID_Local)
            {
                settings.UseNameServer = false;
                settings.Server = options.serverAddress;
                settings.Port = options.port;
                string fileAddress;
                int filePort;
                ServerId fileServerId;
                // The settings file replaces the passed address and port only when it is valid,
                // reads without error and names no server id; otherwise the options' values stay.
                if (PhotonNetworkUtility.IsServerSettingsFileValid()
                    && PhotonNetworkUtility.ReadServerSettingsFromFile(out fileAddress, out filePort, out fileServerId)
                    && fileServerId == ServerId.SERVER_ID_None)
                {
                    settings.Server = fileAddress;
                    settings.Port = filePort;
                }
            }
            else
            {
                settings.FixedRegion = PhotonNetworkUtility.GetRegionFromServerId(options.serverId);
            }
            string punAppId;
            string voiceAppId;
            // When the app id file can't be read, the app ids are left unset.
            if (PhotonNetworkUtility.ReadAppIdFromFile(out punAppId, out voiceAppId))
            {
                settings.AppIdRealtime = punAppId;
                settings.AppIdVoice = voiceAppId;
            }

            if (client == null)
            {
                // The manager's client is the PUN client of the process (voice joins the room it is in).
                client = new LoadBalancingClient();
                // Registering this object sends every Photon callback interface it implements to
                // the methods below.
                client.AddCallbackTarget(this);
                PhotonNetwork.NetworkingClient = client;
            }
            // A null local player info leaves the user id and the nickname unset.
            PlayerInfo localPlayerInfo = GetLocalPlayerInfo();
            client.UserId = localPlayerInfo != null ? localPlayerInfo.playerId : null;
            client.NickName = localPlayerInfo != null ? localPlayerInfo.playerName : null;
            disconnectedByUserLogic = false;
            // Set just before connecting; OnConnectedToMaster or OnDisconnected clears it and
            // reports the result.
            isConnecting = true;
            Debug.Log("[MultiplayerManager][JoinLobby] Connect to server " + options.serverId + " (" + networkType + ")");
            client.ConnectUsingSettings(settings);
        }

        public void DisconnectToServer(bool disconnectedByUserLogic)
        {
            PrepareDisconnectToServer(disconnectedByUserLogic);
            // The hook above ran while the flag still held its previous value. The new value is
            // set before Disconnect because the disconnect callback reads it.
            this.disconnectedByUserLogic = disconnectedByUserLogic;
            if (client != null)
            {
                client.Disconnect();
            }
        }

        public bool IsConnected()
        {
            return client != null && client.IsConnected;
        }

        public bool IsInRoom()
        {
            return client != null && client.InRoom;
        }

        public bool IsMasterClient()
        {
            // The in-room check comes first, so the master flag is read only for a player in a
            // room; outside a room the result is false.
            return IsInRoom() && client.LocalPlayer.IsMasterClient;
        }

        public int GetPlayerNumber()
        {
            return IsInRoom() ? client.CurrentRoom.PlayerCount : 0;
        }

        /// <summary>
        /// Gets the user numbers of a room of the lobby's room list; false when the room is not listed.
        /// </summary>
        public bool GetRoomUserNumbers(string roomName, out int maxUsers, out int currentUsers)
        {
            // Both counts stay 0 whenever the result is false.
            maxUsers = 0;
            currentUsers = 0;
            if (client == null)
            {
                return false;
            }
            // Only rooms in the client's room list can be found, and the first exact name match
            // wins.
            foreach (RoomInfo room in client.RoomList)
            {
                if (room.Name == roomName)
                {
                    maxUsers = room.MaxPlayers;
                    currentUsers = room.PlayerCount;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Whether a player of the room has his microphone muted (the mute flag of his player information).
        /// </summary>
        public bool IsPlayerMute(string playerId)
        {
            // A player who is not found, or any player while outside a room, counts as not muted.
            if (!IsInRoom())
            {
                return false;
            }
            foreach (Player player in client.CurrentRoom.Players.Values)
            {
                PlayerInfo playerInfo = PhotonNetworkUtility.GetPlayerInfoFromPhotonPlayer(player);
                if (playerInfo != null && playerInfo.playerId == playerId)
                {
                    return playerInfo.isMute;
                }
            }
            return false;
        }

        #endregion

        #region Room

        public void JoinRoom(string roomName)
        {
            if (client == null)
            {
                return;
            }
            // The local properties are set before the request so they reach the room with the
            // join, and the diff baseline restarts from them.
            PrepareLocalPlayerProperties();
            client.OpJoinRoom(new EnterRoomParams { RoomName = roomName });
        }

        public void CreateRoom(string roomName, bool isVisible, int maxPlayers, int minPlayers)
        {
            if (client == null)
            {
                return;
            }
            PrepareLocalPlayerProperties();
            client.OpCreateRoom(new EnterRoomParams { RoomName = roomName, RoomOptions = CreateRoomOptions(isVisible, maxPlayers) });
        }

        public void JoinOrCreateRoom(string roomName, bool isVisible, int maxPlayers, int minPlayers)
        {
            if (client == null)
            {
                return;
            }
            PrepareLocalPlayerProperties();
            client.OpJoinOrCreateRoom(new EnterRoomParams { RoomName = roomName, RoomOptions = CreateRoomOptions(isVisible, maxPlayers) });
        }

        public void SetRoomProperties(Dictionary<string, object> roomProperties)
        {
            if (IsInRoom())
            {
                client.CurrentRoom.SetCustomProperties(PhotonNetworkUtility.CreateRoomProperties(roomProperties));
            }
        }

        public Dictionary<string, object> GetRoomProperties()
        {
            if (!IsInRoom())
            {
                return new Dictionary<string, object>();
            }
            return PhotonNetworkUtility.GetRoomPropertyFromPhotonRoomProperty(client.CurrentRoom.CustomProperties);
        }

        /// <summary>
        /// Closes the room so nobody can join it any more.
        /// </summary>
        public void ShutdownRoom()
        {
            if (IsInRoom())
            {
                // Players already inside stay; only new joins are refused.
                client.CurrentRoom.IsOpen = false;
            }
        }

        /// <summary>
        /// Sends the changes of the local player's information to the other players.
        /// </summary>
        protected void SyncLocalPlayerInfo()
        {
            if (!IsInRoom())
            {
                return;
            }
            PlayerInfo localPlayerInfo = GetLocalPlayerInfo();
            // Only the changed fields are sent. The baseline moves to the new info even when
            // nothing changed, and an empty diff sends nothing.
            Hashtable diff = PhotonNetworkUtility.CreatePlayerDiffProperties(sentLocalPlayerInfo, localPlayerInfo);
            sentLocalPlayerInfo = localPlayerInfo;
            if (diff.Count > 0)
            {
                client.LocalPlayer.SetCustomProperties(diff);
            }
        }

        private RoomOptions CreateRoomOptions(bool isVisible, int maxPlayers)
        {
            // PlayerTtl is in milliseconds, so a dropped player's slot is kept as inactive for 60
            // s, which lets ReconnectAndRejoin return to it. PublishUserId lets every client read
            // the others' user ids.
            return new RoomOptions { IsVisible = isVisible, IsOpen = true, MaxPlayers = maxPlayers, PlayerTtl = 60000, PublishUserId = true };
        }

        private void PrepareLocalPlayerProperties()
        {
            // Also resets the diff baseline, since the full information is being sent.
            sentLocalPlayerInfo = GetLocalPlayerInfo();
            client.LocalPlayer.SetCustomProperties(PhotonNetworkUtility.CreatePlayerProperties(sentLocalPlayerInfo));
        }

        private PlayerInfo[] GetRoomPlayerInfos()
        {
            List<PlayerInfo> playerInfos = new List<PlayerInfo>();
            // Valid only inside a room; both callers run after a room join.
            foreach (Player player in client.CurrentRoom.Players.Values)
            {
                // Inactive players have dropped but their slot is still kept by PlayerTtl; they
                // are left out of the reported lists.
                if (player.IsInactive)
                {
                    continue;
                }
                PlayerInfo playerInfo = PhotonNetworkUtility.GetPlayerInfoFromPhotonPlayer(player);
                if (playerInfo != null)
                {
                    playerInfos.Add(playerInfo);
                }
            }
            return playerInfos.ToArray();
        }

        #endregion

        #region Messages

        public void RegisterAppMessageProcessor(Action<MessageInfo> processor)
        {
            // A processor registered twice is kept once, so it gets each message once;
            // unregistering one that was never added does nothing.
            if (!appMessageProcessors.Contains(processor))
            {
                appMessageProcessors.Add(processor);
            }
        }

        public void UnregisterAppMessageProcessor(Action<MessageInfo> processor)
        {
            appMessageProcessors.Remove(processor);
        }

        public void RegisterUnreliableMultiplayerMessageProcessor(Action<MessageInfo> processor)
        {
            if (!unreliableMessageProcessors.Contains(processor))
            {
                unreliableMessageProcessors.Add(processor);
            }
        }

        public void UnregisterUnreliableMultiplayerMessageProcessor(Action<MessageInfo> processor)
        {
            unreliableMessageProcessors.Remove(processor);
        }

        /// <summary>
        /// Sends a message reliably to its targets in the room.
        /// </summary>
        public void SendMessage(MessageInfo messageInfo)
        {
            Send(AppMessageEventCode, messageInfo, SendOptions.SendReliable);
        }

        /// <summary>
        /// Sends a message that may be lost (frequent data such as transforms).
        /// </summary>
        public void SendMessageUnreliable(MessageInfo messageInfo)
        {
            Send(UnreliableMessageEventCode, messageInfo, SendOptions.SendUnreliable);
        }

        /// <summary>
        /// Makes a player (or, with an empty user id, every other player) leave the room.
        /// </summary>
        public void SendForceOtherUserLeaveRoomMessage(string senderId, string userId, ForceLeaveRoomReason reason)
        {
            // Sent to Others, so the sender never removes itself; each receiver decides in OnEvent
            // whether the user id means it.
            if (!IsInRoom())
            {
                return;
            }
            RaiseEventOptions options = new RaiseEventOptions { Receivers = ReceiverGroup.Others };
            // The content order (sender id, user id, reason as int) must match the reads in
            // OnEvent.
            client.OpRaiseEvent(ForceLeaveRoomEventCode, new object[] { senderId, userId, (int)reason }, options, SendOptions.SendReliable);
        }

        private void Send(byte eventCode, MessageInfo messageInfo, SendOptions sendOptions)
        {
            // Outside a room the message is dropped with a warning, and the caller gets no error.
            if (!IsInRoom())
            {
                Debug.LogWarning("[MultiplayerManager][SendMessage] Not in room, message " + messageInfo.messageId + " is not sent.");
                return;
            }
            RaiseEventOptions options = new RaiseEventOptions();
            switch (messageInfo.targets)
            {
                case NetworkTargets.ALL:
                    options.Receivers = ReceiverGroup.All;
                    break;
                case NetworkTargets.OTHERS:
                    options.Receivers = ReceiverGroup.Others;
                    break;
                // A player is targeted when either its actor number or its player id matches, so
                // both fields can add receivers: target actor 2 together with the player id of
                // actor 5 sends to actors 2 and 5.
                case NetworkTargets.SPECIFIC_PLAYER:
                    List<int> actors = new List<int>();
                    foreach (Player player in client.CurrentRoom.Players.Values)
                    {
                        PlayerInfo playerInfo = PhotonNetworkUtility.GetPlayerInfoFromPhotonPlayer(player);
                        if (player.ActorNumber == messageInfo.targetActorId || (playerInfo != null && playerInfo.playerId == messageInfo.targetPlayerId))
                        {
                            actors.Add(player.ActorNumber);
                        }
                    }
                    options.TargetActors = actors.ToArray();
                    break;
            }
            // The content order (message id, data, targets as int, target player id) must match
            // the indices that OnEvent reads.
            client.OpRaiseEvent(eventCode, new object[] { messageInfo.messageId, messageInfo.data, (int)messageInfo.targets, messageInfo.targetPlayerId }, options, sendOptions);
        }

        /// <summary>
        /// Called for every reliable message received, before the registered processors.
        /// </summary>
        protected virtual void OnReceiveMessage(MessageInfo messageInfo)
        {
        }

        public void OnEvent(EventData photonEvent)
        {
            // Events whose data is not an object array are ignored, including events with no data.
            object[] content = photonEvent.CustomData as object[];
            if (content == null)
            {
                return;
            }
            if (photonEvent.Code == ForceLeaveRoomEventCode)
            {
                string senderId = (string)content[0];
                string userId = (string)content[1];
                ForceLeaveRoomReason reason = (ForceLeaveRoomReason)(int)content[2];
                // An empty user id addresses every receiver; otherwise only the receiver whose
                // user id matches acts. The reason is stored before the callback, so an override
                // can read LastForceLeaveRoomReason.
                if (string.IsNullOrEmpty(userId) || userId == client.UserId)
                {
                    LastForceLeaveRoomReason = reason;
                    OnBeForcedLeaveRoom(senderId, userId, reason);
                }
                return;
            }
            // Rebuilds the message from the indices written in Send.
            MessageInfo messageInfo = new MessageInfo((NetworkTargets)(int)content[2], (int)content[0], (byte[])content[1], (string)content[3]);
            if (photonEvent.Code == UnreliableMessageEventCode)
            {
                // Each loop walks a copy of its list, so a processor may register or unregister
                // during the call without breaking the loop. Unreliable messages skip
                // OnReceiveMessage.
                foreach (Action<MessageInfo> processor in unreliableMessageProcessors.ToArray())
                {
                    processor(messageInfo);
                }
                return;
            }
            OnReceiveMessage(messageInfo);
            foreach (Action<MessageInfo> processor in appMessageProcessors.ToArray())
            {
                processor(messageInfo);
            }
        }

        #endregion

        #region Application life cycle

        public void ApplicationPauseHandler(bool pauseStatus)
        {
            if (pauseStatus)
            {
                // Remembered at pause so that the resume can tell whether the room was lost during
                // the pause.
                wasInRoomBeforePause = IsInRoom();
                OnPause();
                return;
            }
            // The room was lost during the pause, so a rejoin starts, and OnResume is reported
            // from the rejoin's outcome instead of here.
            if (wasInRoomBeforePause && !IsInRoom() && client != null)
            {
                isDeviceResume = true;
                StartRejoin();
            }
            else
            {
                // For example, still in the room gives true and not in a room before the pause
                // gives true; only a lost room with no client gives false.
                OnResume(IsInRoom() || !wasInRoomBeforePause);
            }
        }

        public void ApplicationQuitHandler()
        {
            DisconnectToServer(true);
        }

        #endregion

        #region Photon callbacks

        public void OnConnectedToMaster()
        {
            // OnConnectedToMaster also fires when the client returns to the master server, such as
            // after leaving a room; only the arrival that ends a JoinLobby connect is handled.
            if (!isConnecting)
            {
                return;
            }
            isConnecting = false;
            OnConnectedServer(new ConnectResults(connectOptions.serverId, NetworkConnectionErrorCode.Success));
            // Without the native lobby, the lobby is reported right after connecting, listing only
            // the local player.
            if (joinNativeLobby)
            {
                client.OpJoinLobby(TypedLobby.Default);
            }
            else
            {
                OnPlayerJoinedLobby(new PlayerInfo[] { GetLocalPlayerInfo() });
            }
        }

        public void OnJoinedLobby()
        {
            isInLobbyPhase = true;
            OnPlayerJoinedLobby(new PlayerInfo[] { GetLocalPlayerInfo() });
        }

        public void OnRoomListUpdate(List<RoomInfo> roomList)
        {
            OnRoomListUpdate();
        }

        public void OnJoinedRoom()
        {
            isInLobbyPhase = false;
            isInRoomSession = true;
            // A rejoin ends here. Its counters reset, the local info is resent as a diff, and
            // OnPlayerReJoinedRoom is reported instead of OnPlayerJoinedRoom; a rejoin started by
            // a resume then reports OnResume(true).
            if (isRejoining)
            {
                isRejoining = false;
                rejoinRetryCount = 0;
                bool resumed = isDeviceResume;
                isDeviceResume = false;
                SyncLocalPlayerInfo();
                OnPlayerReJoinedRoom(GetRoomPlayerInfos());
                if (resumed)
                {
                    OnResume(true);
                }
                return;
            }
            OnPlayerJoinedRoom(GetRoomPlayerInfos());
        }

        public void OnJoinRoomFailed(short returnCode, string message)
        {
            // A join refused during a rejoin ends the rejoin at once, with no retry, and ends the
            // room session.
            if (isRejoining)
            {
                isRejoining = false;
                isInRoomSession = false;
                rejoinRetryCount = 0;
                OnPlayerReJoinRoomFailed(PhotonNetworkUtility.PhotonJoinRoomFailedErrorCodeToJoinRoomFailedErrorCode(returnCode));
                if (isDeviceResume)
                {
                    isDeviceResume = false;
                    OnResume(false);
                }
                return;
            }
            OnPlayerJoinRoomFailed(PhotonNetworkUtility.PhotonJoinRoomFailedErrorCodeToJoinRoomFailedErrorCode(returnCode), message);
        }

        public void OnCreateRoomFailed(short returnCode, string message)
        {
            OnPlayerCreateRoomFailed();
        }

        public void OnLeftRoom()
        {
            // A leave is reported when the app disconnected on purpose or the client is still
            // connected. A leave caused by a connection drop is left to OnDisconnected, which
            // either rejoins or reports the disconnect.
            if (disconnectedByUserLogic || client.IsConnected)
            {
                isInRoomSession = false;
                OnPlayerLeftRoom();
            }
        }

        public void OnDisconnected(DisconnectCause cause)
        {
            NetworkConnectionErrorCode errorCode = PhotonNetworkUtility.PhotonDisconnectCauseToNetworkConnectionErrorCode(cause);
            Debug.Log("[MultiplayerManager][OnDisconnected] Cause: " + cause);
            // The checks run in order of phase. A failed connect is reported both as a connect
            // result and as a connection failure, and nothing else follows.
            if (isConnecting)
            {
                isConnecting = false;
                OnConnectedServer(new ConnectResults(connectOptions.serverId, errorCode));
                OnServerConnectionFail(errorCode);
                return;
            }
            if (isRejoining)
            {
                // Retries while attempts remain, unless the server ended the connection on
                // purpose. For example, attempt 1 fails and 1 < 3, so it retries as 2; attempt 3
                // fails and 3 is not < 3, so the rejoin fails and the disconnect is reported.
                if (rejoinRetryCount < MaxRejoinRetryCount && cause != DisconnectCause.DisconnectByServerLogic)
                {
                    RetryRejoin();
                    return;
                }
                isRejoining = false;
                isInRoomSession = false;
                rejoinRetryCount = 0;
                OnPlayerReJoinRoomFailed(errorCode);
                if (isDeviceResume)
                {
                    isDeviceResume = false;
                    OnResume(false);
                }
                OnDisconnectedServer(errorCode);
                return;
            }
            // A drop during a room session that neither the app nor the client logic caused starts
            // a rejoin instead of a disconnect report.
            if (!disconnectedByUserLogic && cause != DisconnectCause.DisconnectByClientLogic && isInRoomSession)
            {
                StartRejoin();
                return;
            }
            // Leaving the lobby is reported before the disconnect itself.
            if (isInLobbyPhase)
            {
                isInLobbyPhase = false;
                OnPlayerLeftLobby();
            }
            OnDisconnectedServer(errorCode);
        }

        public void OnPlayerEnteredRoom(Player newPlayer)
        {
            OnOtherPlayerJoinedRoom(PhotonNetworkUtility.GetPlayerInfoFromPhotonPlayer(newPlayer));
        }

        public void OnPlayerLeftRoom(Player otherPlayer)
        {
            OnOtherPlayerLeftRoom(PhotonNetworkUtility.GetPlayerInfoFromPhotonPlayer(otherPlayer));
        }

        public void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged)
        {
            OnRoomPropertiesChanged(PhotonNetworkUtility.GetRoomPropertyFromPhotonRoomProperty(propertiesThatChanged));
        }

        public void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
        {
            // Changes to the local player are not reported back, since the app already holds its
            // own data.
            if (targetPlayer.IsLocal)
            {
                return;
            }
            PlayerInfo playerInfo = PhotonNetworkUtility.GetPlayerInfoFromPhotonPlayer(targetPlayer);
            if (playerInfo == null)
            {
                return;
            }
            // Each changed key gives its own OnPlayerInfoChanged, in this fixed order. The keys
            // must match the names under which the player properties are written.
            if (changedProps.ContainsKey("isMute"))
            {
                OnPlayerInfoChanged(playerInfo.playerId, PlayerInfo.DataType.IsMute, changedProps["isMute"]);
            }
            if (changedProps.ContainsKey("isAccepted"))
            {
                OnPlayerInfoChanged(playerInfo.playerId, PlayerInfo.DataType.IsAccepted, changedProps["isAccepted"]);
            }
            if (changedProps.ContainsKey("isRoomOwner"))
            {
                OnPlayerInfoChanged(playerInfo.playerId, PlayerInfo.DataType.IsRoomOwner, changedProps["isRoomOwner"]);
            }
            if (changedProps.ContainsKey("customData"))
            {
                OnPlayerInfoChanged(playerInfo.playerId, PlayerInfo.DataType.CustomData, changedProps["customData"]);
            }
        }

        public void OnMasterClientSwitched(Player newMasterClient)
        {
        }

        private void StartRejoin()
        {
            isRejoining = true;
            rejoinRetryCount = 0;
            RetryRejoin();
        }

        private void RetryRejoin()
        {
            // The count is raised before the callback, so the override sees 1 on the first
            // attempt. The outcome arrives as OnJoinedRoom, OnJoinRoomFailed or OnDisconnected.
            rejoinRetryCount++;
            OnPlayerReJoiningRoom(rejoinRetryCount, isDeviceResume);
            client.ReconnectAndRejoin();
        }

        #endregion

        #region Overridable callbacks

        /// <summary>
        /// Called on connect, before each join or create, and on every sync, so it should return
        /// the current information; JoinLobby accepts null.
        /// </summary>
        public abstract PlayerInfo GetLocalPlayerInfo();

        /// <summary>
        /// Called before disconnecting; disconnectedByUserLogic is true for a user's explicit disconnect.
        /// </summary>
        protected virtual void PrepareDisconnectToServer(bool disconnectedByUserLogic)
        {
        }

        public virtual void OnConnectedServer(ConnectResults result)
        {
        }

        public virtual void OnServerConnectionFail(NetworkConnectionErrorCode cause)
        {
        }

        public virtual void OnDisconnectedServer(NetworkConnectionErrorCode errorCode)
        {
        }

        public virtual void OnPlayerJoinedLobby(PlayerInfo[] playerInfoList)
        {
        }

        public virtual void OnPlayerJoinRoomFailed(NetworkConnectionErrorCode errorCode, string errorMessage)
        {
        }

        public virtual void OnPlayerCreateRoomFailed()
        {
        }

        public virtual void OnPlayerJoinedRoom(PlayerInfo[] playerInfoList)
        {
        }

        /// <summary>
        /// retryCount runs from 1 up to MaxRejoinRetryCount; isDeviceResume tells a rejoin after a
        /// pause apart from one after a network drop.
        /// </summary>
        public virtual void OnPlayerReJoiningRoom(int retryCount, bool isDeviceResume)
        {
        }

        public virtual void OnPlayerReJoinedRoom(PlayerInfo[] playerInfoList)
        {
        }

        public virtual void OnPlayerReJoinRoomFailed(NetworkConnectionErrorCode cause)
        {
        }

        public virtual void OnOtherPlayerJoinedLobby(PlayerInfo playerInfo)
        {
        }

        public virtual void OnOtherPlayerJoinedRoom(PlayerInfo playerInfo)
        {
        }

        public virtual void OnOtherPlayerLeftLobby(PlayerInfo playerInfo)
        {
        }

        public virtual void OnOtherPlayerLeftRoom(PlayerInfo playerInfo)
        {
        }

        public virtual void OnPlayerLeftLobby()
        {
        }

        public virtual void OnPlayerLeftRoom()
        {
        }

        public virtual void OnPlayerInfoChanged(string playerId, PlayerInfo.DataType dataType, object value)
        {
        }

        public virtual void OnRoomPropertiesChanged(object value)
        {
        }

        public virtual void OnPause()
        {
        }

        /// <summary>
        /// success is false only when the room was lost across a pause and could not be rejoined.
        /// </summary>
        public virtual void OnResume(bool success)
        {
        }

        public virtual void OnRoomListUpdate()
        {
        }

        public virtual void OnBeForcedLeaveRoom(string senderId, string userId, ForceLeaveRoomReason reason)
        {
        }

        #endregion
    }
}
