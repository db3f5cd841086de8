/*
 * Bridges the shared CommonComponent multiplayer base to the meeting app by overriding its
 * callbacks for connection, lobby, room and player info changes. It mirrors remote players into
 * VRMeetingDataManager's UsersData and republishes each change as an EventBus event. Joining a
 * room or finishing a rejoin starts listening for meeting events, while disconnect, leaving a room
 * and the start of a rejoin stop it. Room properties feed MaxCapacity and the accepted user list,
 * which CurrentCapacity combines with the room user role. Pause and quit arrive through
 * VRMeetingAppLifeCycleManager callbacks registered in Start and removed in OnDestroy.
 */
namespace VRMeeting.Multiplayer
{
    using Events.Multiplayer;
    using Events.TelemetryEvents;
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Users;
    using VRMeeting.Events;
    using CommonComponent;
    using UnityDebug = UnityEngine.Debug;

    /// <summary>
    /// VRMeeting multiplayer manager.
    /// Override CommonComponent multiplayer manager.
    /// </summary>
    public partial class VRMeetingMultiplayerManager : CommonComponent.Multiplayer.MultiplayerManager
    {
        #region Private Fields

        /// <summary>
        /// Cached singleton, filled lazily by the instance getter. A destroyed manager also fails
        /// Unity's null check, so it is looked up again instead of being returned.
        /// </summary>
        private static VRMeetingMultiplayerManager vRMeetingMultiplayerManager;
        /// <summary>
        /// Read and written only through CurrentRoomUserRole. PrepareDisconnectToServer checks it
        /// for RoomOwner.
        /// </summary>
        private RoomUserRole roomUserRole;
        /// <summary>
        /// Off by default, so CurrentCapacity counts connected players until role handling is
        /// turned on.
        /// </summary>
        private bool enableRoomUserRole = false;
        /// <summary>
        /// Set back to an empty string by ResetSessionData.
        /// </summary>
        private string roomOwnerId = "";
        private ulong draw3DLastSyncUtcTime = 0;

        private CallbackDefs.VoidDelegate saveBigScreenDataCompleteCb;
        private CallbackDefs.ObjDelegate saveBigScreenDataWithIndexCompleteCb;
        private CallbackDefs.StringDelegate saveBigScreenDataErrorCb;
        private CallbackDefs.VoidDelegate saveExtraBigScreenDataCompleteCb;
        private CallbackDefs.StringDelegate saveExtraBigScreenDataErrorCb;

        private CallbackDefs.VoidDelegate savePresenterCompleteCb;
        private CallbackDefs.ObjDelegate savePresenterToScreenIndexCompleteCb;
        private CallbackDefs.StringDelegate savePresenterErrorCb;
        private CallbackDefs.VoidDelegate saveWebViewPresenterCompleteCb;
        private CallbackDefs.StringDelegate saveWebViewPresenterErrorCb;

        //AVAnnotation - Add callbacks
        private CallbackDefs.VoidDelegate saveNoteComplete;

        #endregion

        #region Public Properties

        /// <summary>
        /// The instance of VRMeeting multiplayer manager for Singleton.
        /// If no scene loaded instance is null, otherwise it's the currently loaded scene's manager.
        /// </summary>
        public static VRMeetingMultiplayerManager instance
        {
            get
            {
                // Unity's overloaded bool operator is false both for a null reference and for a
                // destroyed object, so either case triggers a new scene search.
                if (!vRMeetingMultiplayerManager)
                {
                    // FindObjectOfType skips inactive objects. If the only manager is inactive,
                    // the getter logs the warning and returns null, and it searches again on the
                    // next call.
                    vRMeetingMultiplayerManager = FindObjectOfType(typeof(VRMeetingMultiplayerManager)) as VRMeetingMultiplayerManager;

                    if (!vRMeetingMultiplayerManager)
                    {
                        UnityDebug.LogWarning("[VRMeetingMultiplayerManager] There need to be one active VRMeetingMultiplayerManager script on a GameObject in your scene.");
                    }
                }

                return vRMeetingMultiplayerManager;
            }
        }

        public RoomUserRole CurrentRoomUserRole
        {
            get
            {
                return roomUserRole;
            }
            set
            {
                // Every assignment is logged with the new value, even when it equals the current
                // role.
                UnityDebug.Log(string.Format("[VRMeetingMultiplayerManager][CurrentRoomUserRole] Set user role to {0}", value));
                roomUserRole = value;
            }
        }

        /// <summary>
        /// Thin wrapper over maxCapacity. It is written from the RoomMaxCapacity room property and
        /// reset to zero by ResetSessionData.
        /// </summary>
        public int MaxCapacity
        {
            get
            {
                return maxCapacity;
            }

            set
            {
                maxCapacity = value;
            }
        }

        public int CurrentCapacity
        {
            get
            {
                // With role handling on, three accepted user ids give 3 + 1 = 4. With it off, the
                // count comes from GetPlayerNumber and the accepted list is ignored.
                if (EnableRoomUserRole)
                {
                    // "+ 1" means the owner room self.
                    // Accepted users do not include owner room self.
                    return acceptedUserIds.Count + 1;
                }

                return GetPlayerNumber();
            }
        }

        public bool IsRoomOpen
        {
            get
            {
                return isRoomOpen;
            }
            set
            {
                // Writes only on a real change; no event or log follows in either case.
                if (isRoomOpen != value)
                {
                    isRoomOpen = value;
                }
            }
        }

        public bool EnableRoomUserRole
        {
            get
            {
                return enableRoomUserRole;
            }

            // Either value clears the local user's IsRoomOwner flag, so turning role handling on
            // does not by itself make this user owner. The three-step null check skips that reset
            // when user data is not loaded yet.
            set
            {
                UnityDebug.Log(string.Format("[VRMeetingMultiplayerManager][EnableRoomUserRole] Enable: {0}", value));
                enableRoomUserRole = value;
                if (VRMeetingDataManager.instance != null
                    && VRMeetingDataManager.instance.UsersData != null
                    && VRMeetingDataManager.instance.UsersData.Me != null)
                {
                    VRMeetingDataManager.instance.UsersData.Me.IsRoomOwner = false;
                }
            }
        }
        #endregion

        #region Unity Method

        /// <summary>
        /// Registers under the MultiplayerManager priority. If no lifecycle manager exists when
        /// Start runs, pause and quit are never forwarded to this object for its whole lifetime.
        /// </summary>
        private void Start()
        {
            if (VRMeetingAppLifeCycleManager.instance != null)
            {
                VRMeetingAppLifeCycleManager.instance.RegisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.MultiplayerManager, OnApplicationPauseHandler);
                VRMeetingAppLifeCycleManager.instance.RegisterApplicationQuitCallback(VRMeetingAppLifeCyclePriority.MultiplayerManager, OnApplicationQuitHandler);
            }
        }

        protected override void OnDestroy()
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnDestroy]");
            if (VRMeetingAppLifeCycleManager.instance != null)
            {
                // Unregisters with the same priority and the same handlers used in Start, before
                // the base class cleanup runs.
                VRMeetingAppLifeCycleManager.instance.UnregisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.MultiplayerManager, OnApplicationPauseHandler);
                VRMeetingAppLifeCycleManager.instance.UnregisterApplicationQuitCallback(VRMeetingAppLifeCyclePriority.MultiplayerManager, OnApplicationQuitHandler);
            }
            base.OnDestroy();
        }

        private void OnApplicationPauseHandler(bool pauseStatus)
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnApplicationPauseHandler] Handle application pause by VRMeetingAppLifeCycleManager.");
            ApplicationPauseHandler(pauseStatus);
        }

        private void OnApplicationQuitHandler()
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnApplicationQuitHandler] Handle application quit by VRMeetingAppLifeCycleManager.");
            ApplicationQuitHandler();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns session state to its defaults: capacity 0, room open, no accepted users, no
        /// owner id. The room user role and EnableRoomUserRole are left as they are.
        /// </summary>
        public void ResetSessionData()
        {
            maxCapacity = 0;
            isRoomOpen = true;
            acceptedUserIds.Clear();
            roomOwnerId = "";
        }

        /// <summary>
        /// Gets the local player information in format of VRMeeting.PlayerInfo.
        /// </summary>
        public override CommonComponent.PlayerInfo GetLocalPlayerInfo()
        {
            // Every value comes from UsersData.Me and VRMeetingVoiceChatManager, used without null
            // checks. Both managers, the local profile and its avatar info must therefore exist
            // before this is called. The cloth colour is split into separate r, g and b arguments,
            // and accepted and owner status come from GetUserAcceptedStatus and IsRoomOwner.
            VRMeetingPlayerInfo playerInfo = new VRMeetingPlayerInfo(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                VRMeetingDataManager.instance.UsersData.Me.Profile.Name,
                0,
                0,
                0,
                true,
                VRMeetingVoiceChatManager.instance.IsLocalPlayerMute(),
                (int)VRMeetingDataManager.instance.UsersData.Me.HeadSetDevice,
                VRMeetingDataManager.instance.UsersData.Me.UserAvatarPoseState,
                VRMeetingDataManager.instance.UsersData.Me.StandPoseHmdHeight,
                VRMeetingDataManager.instance.UsersData.Me.SitPoseHmdHeight,
                VRMeetingDataManager.instance.UsersData.Me.ArmLength,
                null,
                -1,
                -1,
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex,
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.ClothColor.r,
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.ClothColor.g,
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.ClothColor.b,
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarKey,
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarId,
                VRMeetingDataManager.instance.UsersData.Me.ControllerTrackingMethod,
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.EyeTrackingType,
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.LipSyncType,
                VRMeetingDataManager.instance.UsersData.Me.IsRecording,
                VRMeetingDataManager.instance.UsersData.Me.IsHost,
                VRMeetingDataManager.instance.UsersData.Me.IsBRBMode,
                VRMeetingDataManager.instance.UsersData.Me.UserPaidType,
                VRMeetingDataManager.instance.UsersData.Me.AllowPermissionRequest,
                GetUserAcceptedStatus(),
                IsRoomOwner(),
                VRMeetingDataManager.instance.UsersData.Me.IsPlaying360Video);

            UnityDebug.Log("[VRMeetingMultiplayerManager][GetLocalPlayerInfo] UserAvatarPoseState: " + VRMeetingDataManager.instance.UsersData.Me.UserAvatarPoseState.ToString());

            // The meeting-specific info is converted back to the base PlayerInfo type that the
            // override must return.
            return playerInfo.ToPlayerInfo();
        }

        /// <summary>
        /// If it's room owner, kick all players and shut down the room before disconnect from the room.
        /// </summary>
        /// <param name="disconnectedByUserLogic"> True for user explicit disconnect. </param>
        protected override void PrepareDisconnectToServer(bool disconnectedByUserLogic)
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][PrepareDisconnectToServer]");
            // Teardown runs only for the room owner with role handling on, while still in a room,
            // and only for a user-initiated disconnect. Any other disconnect leaves the users and
            // the room as they are.
            if (EnableRoomUserRole == true && CurrentRoomUserRole == RoomUserRole.RoomOwner)
            {
                // Outside a room, the owner branch only logs; no kick or shutdown is attempted.
                if (IsInRoom() == true)
                {
                    if (disconnectedByUserLogic == true)
                    {
                        // Kicking comes before ShutdownRoom, and the argument includes the owner
                        // itself in the kick.
                        KickAllUsers(/*kickRoomOwner = */ true);
                        ShutdownRoom();
                    }
                }
                else
                {
                    UnityDebug.Log("[VRMeetingMultiplayerManager][PrepareDisconnectToServer] Not in room.");
                }
            }
        }


        #endregion

        #region Events Callbacks
        public override void OnConnectedServer(CommonComponent.ConnectResults result)
        {
            if (result.connectResult == CommonComponent.NetworkConnectionErrorCode.Success)
            {
                UnityDebug.Log("[VRMeetingMultiplayerManager][OnConnectedToServer] Connected.");
            }
            else
            {
                UnityDebug.Log("[VRMeetingMultiplayerManager][OnConnectedToServer] Failed to connect. Connect result: " + result.connectResult.ToString());
            }

            // Raised for success and failure alike. Subscribers read the result code to tell them
            // apart, and the server id is cast to int for the event.
            EventBus.TriggerEvent<ConnectedToServerEvent>(new ConnectedToServerEvent((int)result.connectedServerId, result.connectResult));
        }

        public override void OnServerConnectionFail(CommonComponent.NetworkConnectionErrorCode cause)
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnServerConnectionFail] Cause: " + cause.ToString());
            // Listening state is left as it is here, unlike in OnDisconnectedServer.
            EventBus.TriggerEvent<ConnectionFailEvent>(new ConnectionFailEvent(cause));
        }


        public override void OnDisconnectedServer(CommonComponent.NetworkConnectionErrorCode errorCode)
        {
            // Listening to meeting events stops before subscribers are told of the disconnect.
            StopListeningVRMeetingEvent();
            EventBus.TriggerEvent<DisconnectedToServerEvent>(new DisconnectedToServerEvent(errorCode));
        }


        public override void OnPlayerJoinedLobby(CommonComponent.PlayerInfo[] playerInfoList)
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerJoinedLobby]");
            // A null or empty list still raises PlayerJoinedLobbyEvent, with an empty id array.
            if (playerInfoList != null && playerInfoList.Length > 0)
            {
                UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerJoinedLobby] " + playerInfoList.Length.ToString() + " users already in lobby.");
                string[] playerIdArr = new string[playerInfoList.Length];
                for (int playerCnt = 0; playerCnt < playerInfoList.Length; playerCnt++)
                {
                    VRMeetingPlayerInfo playerInfo = new VRMeetingPlayerInfo(playerInfoList[playerCnt]);
                    // The local player is not added to UsersData, but its id still goes into
                    // playerIdArr, so the event's array has one entry per listed player.
                    if (playerInfo.isLocal == false)
                    {
                        // Each remote player is added as Available and Friend. A missing cloth
                        // colour falls back to white; a present colour array must hold at least
                        // three values for r, g and b.
                        VRMeetingDataManager.instance.UsersData.AddUser(
                            playerInfo.playerId,
                            playerInfo.playerName,
                            UserStatus.Available,
                            UserRelationship.Friend,
                            (VRHeadSetDevice)playerInfo.vrHeadSetDevice,
                            playerInfo.controllerTrackingMethod,
                            playerInfo.avatarPoseState,
                            new UserAvatarInfo(
                                playerInfo.avatarId,
                                playerInfo.avatarClothColor == null ? new Color(1.0f, 1.0f, 1.0f) : new Color(playerInfo.avatarClothColor[0], playerInfo.avatarClothColor[1], playerInfo.avatarClothColor[2]),
                                playerInfo.avatarKey,
                                playerInfo.syncAvatarId,
                                playerInfo.eyeTrackingType,
                                playerInfo.lipSyncType),
                                playerInfo.standPoseHmdHeight,
                                playerInfo.sitPoseHmdHeight,
                                playerInfo.armLength,
                                /*isRecording*/playerInfo.isRecording,
                                /*isHost*/playerInfo.isHost,
                                /*isBrbMode*/ playerInfo.isBRBMode,
                                playerInfo.paidType,
                                playerInfo.allowPermissionRequest,
                                playerInfo.isPlaying360Video,
                                playerInfo.isRoomOwner);
                    }

                    playerIdArr[playerCnt] = playerInfo.playerId;
                }

                EventBus.TriggerEvent<PlayerJoinedLobbyEvent>(new PlayerJoinedLobbyEvent(playerIdArr));
            }
            else
            {
                EventBus.TriggerEvent<PlayerJoinedLobbyEvent>(new PlayerJoinedLobbyEvent(new string[] { }));
            }
        }


        public override void OnPlayerJoinRoomFailed(CommonComponent.NetworkConnectionErrorCode errorCode, string errorMessage)
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerJoinRoomFailed] Error code: " + errorCode.ToString() + ", error message: " + errorMessage);
            EventBus.TriggerEvent<PlayerJoinRoomFailedEvent>(new PlayerJoinRoomFailedEvent(errorCode, errorMessage));
        }

        /// <summary>
        /// In VRMeeting, the player room name is specific, so it almost will never conflict.
        /// </summary>
        public override void OnPlayerCreateRoomFailed()
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerCreateRoomFailed]");
            // No retry happens here; whatever follows is left to subscribers of
            // PlayerCreateRoomFailedEvent.
            EventBus.TriggerEvent<PlayerCreateRoomFailedEvent>(new PlayerCreateRoomFailedEvent());
        }

        public override void OnPlayerJoinedRoom(CommonComponent.PlayerInfo[] playerInfoList)
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerJoinedRoom]");

            // Listening starts before the player list is processed, even when that list is empty.
            StartListeningVRMeetingEvent();

            // Room properties, telemetry and PlayerJoinedRoomEvent all sit inside this branch, so
            // a null or empty list skips them. GetDraw3DState and the status request below still
            // run.
            if (playerInfoList != null && playerInfoList.Length > 0)
            {
                UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerJoinedRoom] " + playerInfoList.Length.ToString() + " users already in meeting room.");
                string[] playerIdArr = new string[playerInfoList.Length];
                for (int playerCnt = 0; playerCnt < playerInfoList.Length; playerCnt++)
                {
                    VRMeetingPlayerInfo playerInfo = new VRMeetingPlayerInfo(playerInfoList[playerCnt]);
                    if (playerInfo.isLocal == false)
                    {
                        VRMeetingDataManager.instance.UsersData.AddUser(
                            playerInfo.playerId,
                            playerInfo.playerName,
                            UserStatus.Available,
                            UserRelationship.Friend,
                            (VRHeadSetDevice)playerInfo.vrHeadSetDevice,
                            playerInfo.controllerTrackingMethod,
                            playerInfo.avatarPoseState,
                            new UserAvatarInfo(
                                playerInfo.avatarId,
                                playerInfo.avatarClothColor == null ? new Color(1.0f, 1.0f, 1.0f) : new Color(playerInfo.avatarClothColor[0], playerInfo.avatarClothColor[1], playerInfo.avatarClothColor[2]),
                                playerInfo.avatarKey,
                                playerInfo.syncAvatarId,
                                playerInfo.eyeTrackingType,
                                playerInfo.lipSyncType),
                                playerInfo.standPoseHmdHeight,
                                playerInfo.sitPoseHmdHeight,
                                playerInfo.armLength,
                                /*isRecording*/playerInfo.isRecording,
                                /*isHost*/playerInfo.isHost,
                                /*isBrbMode*/ playerInfo.isBRBMode,
                                playerInfo.paidType,
                                playerInfo.allowPermissionRequest,
                                playerInfo.isPlaying360Video,
                                playerInfo.isRoomOwner);
                    }

                    playerIdArr[playerCnt] = playerInfo.playerId;
                }

                // Only can read room properties after joined room.
                IDictionary<string, object> roomProperties = GetRoomProperties();
                // Only the two keys below are used and others are ignored. RoomMaxCapacity must
                // hold a boxed int and AcceptedUserIds a string array, because the cast and the as
                // conversion feed straight into the assignment and ToList.
                foreach (KeyValuePair<string, object> property in roomProperties)
                {
                    if (property.Key == "RoomMaxCapacity")
                    {
                        // The property value replaces MaxCapacity outright, with no check against
                        // the current player count.
                        MaxCapacity = (int)property.Value;
                    }
                    else if (property.Key == "AcceptedUserIds")
                    {
                        // The accepted list is replaced, not merged, so ids missing from the
                        // property disappear here too.
                        acceptedUserIds = (property.Value as string[]).ToList();
                        // The logged CurrentCapacity already reflects the new list when role
                        // handling is on.
                        UnityDebug.Log(string.Format("[VRMeetingMultiplayerManager][OnPlayerJoinedRoom] Got accepted users list. CurrentCapacity: {0}.", CurrentCapacity));
                    }
                }

                //For Telemetry
                string roomId = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
                // Telemetry counts every listed player, the local one included, whereas UsersData
                // holds only remote players.
                int totalJoinedUsersNum = playerInfoList.Length;
                UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerJoinedRoom] Meeting room id for telemetry: " + roomId);
                UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerJoinedRoom] Current total user number for telemetry: " + totalJoinedUsersNum.ToString());
                // The telemetry event is raised before PlayerJoinedRoomEvent, so telemetry
                // subscribers run first.
                EventBus.TriggerEvent<TelemetryRoomUserNumberEvent>(new TelemetryRoomUserNumberEvent(roomId, totalJoinedUsersNum));


                EventBus.TriggerEvent<PlayerJoinedRoomEvent>(new PlayerJoinedRoomEvent(playerIdArr));
            }

            // Runs on every join, followed by a status request. The rejoin path also calls
            // GetDraw3DState but sends no status request.
            GetDraw3DState();
            SendCurrentStatusRequestMessage();
        }

        public override void OnPlayerReJoiningRoom(int retryCount, bool isDeviceResume)
        {
            UnityDebug.Log(string.Format("[VRMeetingMultiplayerManager][OnPlayerStartRejoiningRoom] Retry count: {0}, is device resume: {1}", retryCount, isDeviceResume));
            // Listening stays off for the whole rejoin attempt and resumes only in
            // OnPlayerReJoinedRoom.
            StopListeningVRMeetingEvent();
            EventBus.TriggerEvent<PlayerStartReJoiningRoomEvent>(new PlayerStartReJoiningRoomEvent(retryCount, isDeviceResume));
        }

        public override void OnPlayerReJoinedRoom(CommonComponent.PlayerInfo[] playerInfoList)
        {
            // playerInfoList is used without a null check, starting with this log line.
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerReJoinedRoom] Player number: " + playerInfoList.Length.ToString());
            StartListeningVRMeetingEvent();
            // Reconciles the remote users known before the drop with the new list. Known users who
            // are not found are treated as having left, and listed remote players who are not
            // matched are treated as new.
            User[] usersInMyOfflineList = VRMeetingDataManager.instance.UsersData.AllOnlineUsers;
            // One flag per entry of playerInfoList, set when that entry matched a known user.
            // Local entries are never set and are skipped in the second loop.
            bool[] isOldUserMatchedList = new bool[playerInfoList.Length];

            // For old user data, check by id
            for (int userCnt = 0; userCnt < usersInMyOfflineList.Length; userCnt++)
            {
                bool isUserFound = false;
                for (int playerCnt = 0; playerCnt < playerInfoList.Length; playerCnt++)
                {
                    // A match needs equal ids and a remote entry; the break stops at the first
                    // matching player.
                    if (usersInMyOfflineList[userCnt].Profile.Id == playerInfoList[playerCnt].playerId && playerInfoList[playerCnt].isLocal == false)
                    {
                        isOldUserMatchedList[playerCnt] = true;
                        isUserFound = true;
                        break;
                    }
                }

                if (isUserFound == true)
                {
                    UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerReJoinedRoom] User still in the room: " + usersInMyOfflineList[userCnt].Profile.Id + " - " + usersInMyOfflineList[userCnt].Profile.Name);
                }
                else
                {
                    // A bare PlayerInfo with only id and name is enough, because
                    // OnOtherPlayerLeftRoom looks the user up by id before removing it and raising
                    // the event.
                    CommonComponent.PlayerInfo playerInfo = new CommonComponent.PlayerInfo();
                    playerInfo.playerId = usersInMyOfflineList[userCnt].Profile.Id;
                    playerInfo.playerName = usersInMyOfflineList[userCnt].Profile.Name;

                    UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerReJoinedRoom] User left: " + usersInMyOfflineList[userCnt].Profile.Id + " - " + usersInMyOfflineList[userCnt].Profile.Name);
                    OnOtherPlayerLeftRoom(playerInfo);
                }
            }

            // Example: known users A and B, new list local, B, C. A is reported as left, B is
            // kept, and C goes through OnOtherPlayerJoinedRoom, which adds it to UsersData and
            // raises its joined event.
            for (int playerCnt = 0; playerCnt < isOldUserMatchedList.Length; playerCnt++)
            {
                if (isOldUserMatchedList[playerCnt] == false 
                    && playerInfoList[playerCnt].isLocal == false)
                {
                    UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerReJoinedRoom] New user: " + playerInfoList[playerCnt].playerId);
                    OnOtherPlayerJoinedRoom(playerInfoList[playerCnt]);
                }
            }

            //For Telemetry
            string roomId = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            int totalJoinedUsersNum = playerInfoList.Length;
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerReJoinedRoom] Meeting room id for telemetry: " + roomId);
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerReJoinedRoom] Current total user number for telemetry: " + totalJoinedUsersNum.ToString());
            EventBus.TriggerEvent<TelemetryRoomUserNumberEvent>(new TelemetryRoomUserNumberEvent(roomId, totalJoinedUsersNum));

            // Unlike the first join, room properties such as RoomMaxCapacity and AcceptedUserIds
            // are not read again on this path.
            EventBus.TriggerEvent<PlayerReJoinedRoomEvent>(new PlayerReJoinedRoomEvent());

            //AVAnnotation - reInit and reConnect to annotation room
            EventBus.TriggerEvent<VRMeetingMultiplayerAnnotationEvent>(new VRMeetingMultiplayerAnnotationEvent(""));

            //Should get draw 3D state after player rejioned room in order to apply the current drawings.
            GetDraw3DState();
        }

        public override void OnPlayerReJoinRoomFailed(CommonComponent.NetworkConnectionErrorCode cause)
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerReJoinRoomFailed]");
            // Listening, stopped when the rejoin began, is not restarted on this path.
            EventBus.TriggerEvent<PlayerReJoinRoomFailedEvent>(new PlayerReJoinRoomFailedEvent(cause));
        }

        public override void OnOtherPlayerJoinedLobby(CommonComponent.PlayerInfo playerInfo)
        {
            // A null player is only logged; no user is added and no event is raised.
            if (playerInfo != null)
            {
                VRMeetingPlayerInfo otherPlayerInfo = new VRMeetingPlayerInfo(playerInfo);
                UnityDebug.Log("[VRMeetingMultiplayerManager][OnOtherPlayerJoinedLobby] User id: " + otherPlayerInfo.playerId + ", VR Headset device: " + ((VRHeadSetDevice)otherPlayerInfo.vrHeadSetDevice).ToString());

                VRMeetingDataManager.instance.UsersData.AddUser(
                    otherPlayerInfo.playerId,
                    otherPlayerInfo.playerName,
                    UserStatus.Available,
                    UserRelationship.Friend,
                    (VRHeadSetDevice)otherPlayerInfo.vrHeadSetDevice,
                    otherPlayerInfo.controllerTrackingMethod,
                    otherPlayerInfo.avatarPoseState,
                    new UserAvatarInfo(
                        otherPlayerInfo.avatarId,
                        otherPlayerInfo.avatarClothColor == null ? new Color(1.0f, 1.0f, 1.0f) : new Color(otherPlayerInfo.avatarClothColor[0], otherPlayerInfo.avatarClothColor[1], otherPlayerInfo.avatarClothColor[2]),
                        otherPlayerInfo.avatarKey,
                        otherPlayerInfo.syncAvatarId,
                        otherPlayerInfo.eyeTrackingType,
                        otherPlayerInfo.lipSyncType),
                        otherPlayerInfo.standPoseHmdHeight,
                        otherPlayerInfo.sitPoseHmdHeight,
                        otherPlayerInfo.armLength,
                        /*isRecording*/otherPlayerInfo.isRecording,
                        /*isHost*/otherPlayerInfo.isHost,
                        /*isBrbMode*/ otherPlayerInfo.isBRBMode,
                        otherPlayerInfo.paidType,
                        otherPlayerInfo.allowPermissionRequest,
                        otherPlayerInfo.isPlaying360Video,
                        otherPlayerInfo.isRoomOwner);

                // The event carries only the id; the full user data is in UsersData by this point.
                EventBus.TriggerEvent<OtherPlayerJoinedLobbyEvent>(new OtherPlayerJoinedLobbyEvent(otherPlayerInfo.playerId));
            }
            else
            {
                UnityDebug.Log("[VRMeetingMultiplayerManager][OnOtherPlayerJoinedLobby] Unknown user.");
            }
        }

        public override void OnOtherPlayerJoinedRoom(CommonComponent.PlayerInfo playerInfo)
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnOtherPlayerJoinedRoom]");
            if (playerInfo != null)
            {
                VRMeetingPlayerInfo otherPlayerInfo = new VRMeetingPlayerInfo(playerInfo);
                UnityDebug.Log("[VRMeetingMultiplayerManager][OnOtherPlayerJoinedRoom] User id: " + otherPlayerInfo.playerId + ", VR Headset device: " + ((VRHeadSetDevice)otherPlayerInfo.vrHeadSetDevice).ToString());

                // Same field mapping as the lobby join. AddUser runs for this player without first
                // checking whether the id is already known.
                VRMeetingDataManager.instance.UsersData.AddUser(
                    otherPlayerInfo.playerId,
                    otherPlayerInfo.playerName,
                    UserStatus.Available,
                    UserRelationship.Friend,
                    (VRHeadSetDevice)otherPlayerInfo.vrHeadSetDevice,
                    otherPlayerInfo.controllerTrackingMethod,
                    otherPlayerInfo.avatarPoseState,
                    new UserAvatarInfo(
                        otherPlayerInfo.avatarId,
                        otherPlayerInfo.avatarClothColor == null ? new Color(1.0f, 1.0f, 1.0f) : new Color(otherPlayerInfo.avatarClothColor[0], otherPlayerInfo.avatarClothColor[1], otherPlayerInfo.avatarClothColor[2]),
                        otherPlayerInfo.avatarKey,
                        otherPlayerInfo.syncAvatarId,
                        otherPlayerInfo.eyeTrackingType,
                        otherPlayerInfo.lipSyncType),
                        otherPlayerInfo.standPoseHmdHeight,
                        otherPlayerInfo.sitPoseHmdHeight,
                        otherPlayerInfo.armLength,
                        /*isRecording*/otherPlayerInfo.isRecording,
                        /*isHost*/otherPlayerInfo.isHost,
                        /*isBrbMode*/ otherPlayerInfo.isBRBMode,
                        otherPlayerInfo.paidType,
                        otherPlayerInfo.allowPermissionRequest,
                        otherPlayerInfo.isPlaying360Video,
                        otherPlayerInfo.isRoomOwner);

                // Raised after AddUser, so subscribers can look the new user up by the id in the
                // event.
                EventBus.TriggerEvent<OtherPlayerJoinedRoomEvent>(new OtherPlayerJoinedRoomEvent(otherPlayerInfo.playerId));
            }
            else
            {
                UnityDebug.Log("[VRMeetingMultiplayerManager][OnOtherPlayerJoinedRoom] Unknown user.");
            }
        }

        public override void OnOtherPlayerLeftLobby(CommonComponent.PlayerInfo playerInfo)
        {
            if (playerInfo != null)
            {
                UnityDebug.Log("[VRMeetingMultiplayerManager][OnOtherPlayerLeftLobby] User id: " + playerInfo.playerId);
                // The user is read before removal so the event can still carry it. Nothing checks
                // the lookup result here, so for an unknown id whatever GetOnlineUser returns is
                // passed on in the event.
                User user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(playerInfo.playerId);
                VRMeetingDataManager.instance.UsersData.RemoveUser(playerInfo.playerId);

                EventBus.TriggerEvent<OtherPlayerLeftLobbyEvent>(new OtherPlayerLeftLobbyEvent(user));
            }
            else
            {
                UnityDebug.Log("[VRMeetingMultiplayerManager][OnOtherPlayerLeftLobby] Unknown user.");
            }
        }

        public override void OnOtherPlayerLeftRoom(CommonComponent.PlayerInfo playerInfo)
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnOtherPlayerLeftRoom]");
            if (playerInfo != null)
            {
                UnityDebug.Log("[VRMeetingMultiplayerManager][OnOtherPlayerLeftRoom] User id: " + playerInfo.playerId);
                User user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(playerInfo.playerId);
                // Unlike the lobby case, an unknown id is ignored, with no removal and no event.
                // The lookup again comes before RemoveUser so the event carries the user's data.
                if (user != null)
                {
                    VRMeetingDataManager.instance.UsersData.RemoveUser(playerInfo.playerId);
                    EventBus.TriggerEvent<OtherPlayerLeftRoomEvent>(new OtherPlayerLeftRoomEvent(user));
                }
            }
            else
            {
                UnityDebug.Log("[VRMeetingMultiplayerManager][OnOtherPlayerLeftRoom] Unknown user.");
            }
        }

        public override void OnPlayerLeftLobby()
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnPlayerLeftLobby]");
            // Drops every remote user from UsersData before the event is raised.
            VRMeetingDataManager.instance.UsersData.ClearAllOnlineUsers();

            EventBus.TriggerEvent<PlayerLeftLobbyEvent>(new PlayerLeftLobbyEvent());
        }

        public override void OnPlayerLeftRoom()
        {
            UnityDebug.LogError("[VRMeetingMultiplayerManager][OnPlayerLeftRoom]");
            // Listening stops, then all online users are cleared, then the event is raised, so
            // subscribers see an empty user list.
            StopListeningVRMeetingEvent();

            VRMeetingDataManager.instance.UsersData.ClearAllOnlineUsers();

            EventBus.TriggerEvent<PlayerLeftRoomEvent>(new PlayerLeftRoomEvent());
        }

        public override void OnPlayerInfoChanged(string playerId, CommonComponent.PlayerInfo.DataType dataType, object value)
        {
            // Dispatches on the changed field. The boxed value must match the cast for its case,
            // and data types without a case are ignored.
            switch (dataType)
            {
                case CommonComponent.PlayerInfo.DataType.IsMute:
                    OnOtherPlayerMuteStateChanged(playerId, (bool)value);
                    break;
                case CommonComponent.PlayerInfo.DataType.IsAccepted:
                    OnOtherPlayerIsAcceptStateChanged(playerId, (bool)value);
                    break;
                case CommonComponent.PlayerInfo.DataType.IsRoomOwner:
                    OnOtherPlayerIsRoomOwnerStateChanged(playerId, (bool)value);
                    break;
                case CommonComponent.PlayerInfo.DataType.CustomData:
                    {
                        // CustomData arrives as a dictionary keyed by
                        // VRMeetingPlayerInfo.CustomDataType cast to int, and is used without a
                        // null check. One change can hold several keys, each handled in turn; an
                        // empty dictionary does nothing.
                        Dictionary<int, object> customData = value as Dictionary<int, object>;
                        if (customData.Count > 0)
                        {
                            foreach (KeyValuePair<int, object> data in customData)
                            {
                                switch ((VRMeetingPlayerInfo.CustomDataType)data.Key)
                                {
                                    case VRMeetingPlayerInfo.CustomDataType.AvatarPoseState:
                                        {
                                            // The stand pose height travels under its own key.
                                            // When it is present in the same change it is passed
                                            // along with the pose state; otherwise the pose state
                                            // goes alone. StandPoseHmdHeight has no case of its
                                            // own, so a height sent without a pose state is not
                                            // forwarded.
                                            int heightCustomDataType = (int)VRMeetingPlayerInfo.CustomDataType.StandPoseHmdHeight;
                                            if (customData.ContainsKey(heightCustomDataType))
                                            {
                                                // The height is unboxed as float, so it must have
                                                // been stored as a float and not as another numeric
                                                // type.
                                                OnOtherPlayerAvatarPoseStateChanged(playerId, (LanneVo.AvatarPoseState)data.Value, (float)customData[heightCustomDataType]);
                                            }
                                            else
                                            {
                                                OnOtherPlayerAvatarPoseStateChanged(playerId, (LanneVo.AvatarPoseState)data.Value);
                                            }
                                        }
                                        break;
                                    case VRMeetingPlayerInfo.CustomDataType.EyeTrackingType:
                                        OnOtherPlayerAvatarEyeTrackingTypeChanged(playerId, (LanneVo.EyeTrackingType)data.Value);
                                        break;
                                    case VRMeetingPlayerInfo.CustomDataType.LipSyncType:
                                        OnOtherPlayerAvatarLipSyncTypeChanged(playerId, (LanneVo.LipSyncType)data.Value);
                                        break;
                                    case VRMeetingPlayerInfo.CustomDataType.IsRecording:
                                        OnOtherPlayerIsRecordingChanged(playerId, (bool)data.Value);
                                        break;
                                    case VRMeetingPlayerInfo.CustomDataType.IsHost:
                                        OnOtherPlayerIsHostChanged(playerId, (bool)data.Value);
                                        break;
                                    case VRMeetingPlayerInfo.CustomDataType.IsBRBMode:
                                        OnOtherPlayerIsBRBModeChanged(playerId, (bool)data.Value);
                                        break;
                                    case VRMeetingPlayerInfo.CustomDataType.AllowPermissionRequest:
                                        OnOtherPlayerAllowPermissionRequestChanged(playerId, (bool)data.Value);
                                        break;
                                    case VRMeetingPlayerInfo.CustomDataType.IsPlaying360Video:
                                        OnOtherPlayerIsPlaying360VideoChanged(playerId, (bool)data.Value);
                                        break;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles the RoomMaxCapacity and AcceptedUserIds properties.
        /// </summary>
        public override void OnRoomPropertiesChanged(object value)
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnRoomPropertiesChanged]");
            // value must be a Dictionary<string, object>. Handling matches the join path: the same
            // boxed int and string array requirements apply, and other keys are ignored.
            foreach (KeyValuePair<string, object> property in (Dictionary<string, object>)value)
            {
                if (property.Key == "RoomMaxCapacity")
                {
                    MaxCapacity = (int)property.Value;
                }
                else if (property.Key == "AcceptedUserIds")
                {
                    acceptedUserIds = (property.Value as string[]).ToList();
                    UnityDebug.Log(string.Format("[VRMeetingMultiplayerManager][OnRoomPropertiesChanged] Got accepted users list. CurrentCapacity: {0}.", CurrentCapacity));
                }
            }
        }

        public override void OnPause()
        {
        }

        #endregion
    }
}
