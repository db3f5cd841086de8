/*
 * Keeps host control in step across three channels: UI events on the EventBus, room messages sent
 * through VRMeetingMultiplayerManager, and web service calls that store room-wide flags and
 * per-user locks. A host action is usually broadcast, written to the local caches and then saved,
 * but the five tool locks are broadcast only after their save succeeds. Incoming messages and
 * fetched server data become HostControlBeRequestedTo... events that apply a lock on this client,
 * mostly only when it is not a host. hostControlStatus holds the room flags, individualUserDatas
 * the per-user flags, and the isBe... fields this client's own locks.
 */
namespace VRMeeting.HostControl
{
    using UnityEngine;
    using UnityEngine.UI;
    using VRMeeting.Multiplayer;
    using VRMeeting.Data;
    using VRMeeting.Events.Multiplayer;
    using VRMeeting.Events.Multiplayer.HostControl;
    using VRMeeting.Events.HostControl;
    using VRMeeting.Users;
    using VRMeeting.Table;
    using static VRMeeting.Table.TableRequestCallbackDef;
    using System.Collections.Generic;
    using VRMeeting.PDS.UI.Panel.HostControl;
    using VRMeeting.GroupTeleport;
    using VRMeeting.Events.PDS.UI.ContentWindow;

    /// <summary>
    /// Every client runs this component, host or not. Host-only paths test
    /// CurrentMeetingRoomData.IsHost or IsEnterpriseHost, and wherever a lock would be applied to
    /// this client, missing session data is treated like being host, so the lock is skipped.
    /// </summary>
    public class HostControlDevice : MonoBehaviour
    {
        /// <summary>
        /// Regions found in the scene at enable. Group teleport looks them up by name and lists
        /// their names in this order.
        /// </summary>
        private HostControlGroupTeleportRegion[] groupTeleportRegions;
        /// <summary>
        /// Room-wide flags mirrored from the server. Handlers create a default object when it is
        /// null, OnDisable drops it, and ParseRoomScaleServerReturnData may replace it or set it to
        /// null. While the device is enabled, every path that clears it recreates it at once, which
        /// is why the message handlers read it without a check.
        /// </summary>
        private HostControlStatusData hostControlStatus;
        /// <summary>
        /// These four flags are the locks applied to this client itself. They are compared with
        /// server replies so events fire only on change, and the co-host handlers consult them when
        /// host rights are granted.
        /// </summary>
        private bool isBeMuted;
        private bool isBeLockedTeleport;
        private bool isBeLockedShare;
        private bool isBeLockedToSeat;
        /// <summary>
        /// Per-user lock flags keyed by profile id, as last set by this host or reported by
        /// messages and the server. Entries are created on first write and nothing in this class
        /// removes one, so users who left stay listed. Room-scale actions send every key to the
        /// server, those users included.
        /// </summary>
        private Dictionary<string, HostControlIndividualUserData> individualUserDatas = new Dictionary<string, HostControlIndividualUserData>();
        /// <summary>
        /// Ids of players who joined since the UI last asked. Each id appears once, is moved to the
        /// end when it joins again, and the list is emptied when handed to the UI.
        /// </summary>
        private List<string> joinRoomUserIds = new List<string>();
        
        /// <summary>
        /// Every subscription here is mirrored in OnDisable. A new handler needs both places, or a
        /// disabled device keeps receiving that event.
        /// </summary>
        void OnEnable()
        {
            Debug.Log("[HostControlDevice][OnEnable][Enter]");

            // roomscale
            if (hostControlStatus == null)
            {
                // Gives handlers that read flags before the first reply all-false defaults to work
                // with.
                hostControlStatus = new HostControlStatusData();
            }
            // Fetches the room flags. A flag already on at the server differs from the all-false
            // default, so OnGetHostControlStatusDataComplete raises its lock event for a non-host
            // right after joining.
            GetHostControlStatusData(OnGetHostControlStatusDataComplete, OnGetHostControlStatusDataError);

            // individual user
            string[] inUserId = new string[0];
            // Asks for per-user locks with an empty id array. The reply handler reads whatever
            // list comes back, and an empty list resets every cached user and lifts this client's
            // own locks.
            GetHostControlIndividualUserLockStatusRequest(inUserId, OnGetHostControlIndividualUserLockStatusRequestComplete, OnGetHostControlIndividualUserLockStatusRequestError);

            // Event
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerMuteSingleUsersEvent>(OnHostControlUiTriggerMuteSingleUsersEvent);
            // The single-user triggers come from the host panel, the debug menu and
            // OnOtherPlayerJoinedRoom.
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerLockTeleportSingleUserEvent>(OnHostControlUiTriggerLockTeleportSingleUserEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerLockShareSingleUserEvent>(OnHostControlUiTriggerLockShareSingleUserEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerLockToSeatSingleUserEvent>(OnHostControlUiTriggerLockToSeatSingleUserEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerAssignCoHostSingleUserEvent>(OnHostControlUiTriggerAssignCoHostSingleUserEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerUnAssignCoHostSingleUserEvent>(OnHostControlUiTriggerUnAssignCoHostSingleUserEvent);

            // Room-scale triggers. The debug menu raises these same events, so both inputs take
            // one path.
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerMuteAllUsersEvent>(OnHostControlUiTriggerMuteAllUsersEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerLockTeleportAllUsersEvent>(OnHostControlUiTriggerLockTeleportAllUsersEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerLockShareAllUsersEvent>(OnHostControlUiTriggerLockShareAllUsersEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerLockToSeatAllUsersEvent>(OnHostControlUiTriggerLockToSeatAllUsersEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerLockRoomAllEvent>(OnHostControlUiTriggerLockRoomAllEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerLockSnapshotEvent>(OnHostControlUiTriggerLockSnapshotEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerLockRoom3dDrawingEvent>(OnHostControlLockRoom3dDrawingEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerLockRoomLaserEvent>(OnHostControlLockRoomLaserEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerLockRoomTeamNoteEvent>(OnHostControlLockRoomTeamNoteEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiTriggerLockRoomEmojiEvent>(OnHostControlUiTriggerLockRoomEmojiEvent);

            // Messages sent by a host arrive as VRMeetingMultiplayer... events. These handlers
            // apply them to this client or to its copy of the caches.
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeRequestMuteEvent>(OnHostControlBeRequestMuteEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockTeleportEvent>(OnHostControlBeRequestLockTeleportEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockShareEvent>(OnHostControlBeRequestLockShareEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockToSeatEvent>(OnHostControlBeRequestLockToSeatEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockLaserEvent>(OnHostControlBeRequestLockLaserEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeRequestLock3dDrawEvent>(OnHostControlBeRequestLock3dDrawEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockTeamNoteEvent>(OnHostControlBeRequestLockTeamNoteEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockSnapshotEvent>(OnHostControlBeRequestLockSnapshotEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockEmojiEvent>(OnHostControlBeRequestLockEmojiEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockToSpecificSeatEvent>(OnHostControlBeRequestLockToSpecificSeatEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeAssignedCoHostEvent>(OnVRMeetingMultiplayerHostControlBeAssignedCoHostEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeUnAssignedCoHostEvent>(OnVRMeetingMultiplayerHostControlBeUnAssignedCoHostEvent);
            // UI requests for current state are answered from the caches or by a fresh server
            // read.
            CommonComponent.EventBus.StartListeningEvent<HostControlUiRequestStatusDataEvent>(OnHostControlUiRequestStatusDataEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiRequestShareStatusEvent>(OnHostControlUiRequestShareStatusEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUiRequestNewJoinRoomUserDataEvent>(OnHostControlUiRequestNewJoinRoomUserDataEvent);
            CommonComponent.EventBus.StartListeningEvent<PDSContentWindowUiRequestShareStatusEvent>(OnPDSContentWindowUiRequestShareStatusEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlRetrieveIndUserDataEvent>(OnHostControlRetrieveIndUserDataEvent);
            // Joins feed the new-joiner list and lock re-application; leaves can trigger the
            // master client's clear of host control data.
            CommonComponent.EventBus.StartListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
            CommonComponent.EventBus.StartListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlClearRoomDataEvent>(OnHostControlClearRoomDataEvent);
            CommonComponent.EventBus.StartListeningEvent<PDSHostControlCheckHostCodeEvent>(OnCheckHostCodeRequestEvent);

            // Event for group teleport
            groupTeleportRegions = GameObject.FindObjectsOfType<HostControlGroupTeleportRegion>();
            // Group teleport handlers are added only when the lookup gave an array, and OnDisable
            // removes them under the same test.
            if (null != groupTeleportRegions)
            {
                CommonComponent.EventBus.StartListeningEvent<HostControlRequestGroupTeleportRegionDataEvent>(OnHostControlRequestGroupTeleportRegionDataEvent);
                CommonComponent.EventBus.StartListeningEvent<HostControlRequestGroupTeleportToSpecificRegionEvent>(OnHostControlRequestGroupTeleportToSpecificRegionEvent);
                CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeRequestGroupTeleportEvent>(OnHostControlBeRequestGroupTeleportEvent);
            }
            else
            {
                Debug.LogError("[HostControlDevice][OnEnable] groupTeleportRegions is null");
            }

            // The debug menu is registered under the key HostControl, and OnDisable removes it by
            // that same key.
            DebugGUIMenuManager.RegisterGUIMenuFunc("HostControl", OnGUIUpdate);      //Simple VRMeeting.HostControl menu

            Debug.Log("[HostControlDevice][OnEnable][Leave]");
        }

        /// <summary>
        /// Removes everything OnEnable added and drops the room flags, so the next OnEnable starts
        /// from defaults and fetches again. The per-user cache and this client's own lock flags are
        /// kept across disable.
        /// </summary>
        void OnDisable()
        {
            Debug.Log("[HostControlDevice][OnDisable][Enter]");

            // Remove all evnet listeners
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerMuteSingleUsersEvent>(OnHostControlUiTriggerMuteSingleUsersEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerLockTeleportSingleUserEvent>(OnHostControlUiTriggerLockTeleportSingleUserEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerLockShareSingleUserEvent>(OnHostControlUiTriggerLockShareSingleUserEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerLockToSeatSingleUserEvent>(OnHostControlUiTriggerLockToSeatSingleUserEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerMuteAllUsersEvent>(OnHostControlUiTriggerMuteAllUsersEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerLockTeleportAllUsersEvent>(OnHostControlUiTriggerLockTeleportAllUsersEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerLockShareAllUsersEvent>(OnHostControlUiTriggerLockShareAllUsersEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerLockToSeatAllUsersEvent>(OnHostControlUiTriggerLockToSeatAllUsersEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerAssignCoHostSingleUserEvent>(OnHostControlUiTriggerAssignCoHostSingleUserEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerUnAssignCoHostSingleUserEvent>(OnHostControlUiTriggerUnAssignCoHostSingleUserEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerLockRoomAllEvent>(OnHostControlUiTriggerLockRoomAllEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerLockSnapshotEvent>(OnHostControlUiTriggerLockSnapshotEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerLockRoom3dDrawingEvent>(OnHostControlLockRoom3dDrawingEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerLockRoomLaserEvent>(OnHostControlLockRoomLaserEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerLockRoomTeamNoteEvent>(OnHostControlLockRoomTeamNoteEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiTriggerLockRoomEmojiEvent>(OnHostControlUiTriggerLockRoomEmojiEvent);

            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeRequestMuteEvent>(OnHostControlBeRequestMuteEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockTeleportEvent>(OnHostControlBeRequestLockTeleportEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockShareEvent>(OnHostControlBeRequestLockShareEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockToSeatEvent>(OnHostControlBeRequestLockToSeatEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockLaserEvent>(OnHostControlBeRequestLockLaserEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeRequestLock3dDrawEvent>(OnHostControlBeRequestLock3dDrawEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockTeamNoteEvent>(OnHostControlBeRequestLockTeamNoteEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockSnapshotEvent>(OnHostControlBeRequestLockSnapshotEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockEmojiEvent>(OnHostControlBeRequestLockEmojiEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeRequestLockToSpecificSeatEvent>(OnHostControlBeRequestLockToSpecificSeatEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeAssignedCoHostEvent>(OnVRMeetingMultiplayerHostControlBeAssignedCoHostEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeUnAssignedCoHostEvent>(OnVRMeetingMultiplayerHostControlBeUnAssignedCoHostEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiRequestStatusDataEvent>(OnHostControlUiRequestStatusDataEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiRequestShareStatusEvent>(OnHostControlUiRequestShareStatusEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUiRequestNewJoinRoomUserDataEvent>(OnHostControlUiRequestNewJoinRoomUserDataEvent);
            CommonComponent.EventBus.StopListeningEvent<PDSContentWindowUiRequestShareStatusEvent>(OnPDSContentWindowUiRequestShareStatusEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlRetrieveIndUserDataEvent>(OnHostControlRetrieveIndUserDataEvent);
            CommonComponent.EventBus.StopListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
            CommonComponent.EventBus.StopListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlClearRoomDataEvent>(OnHostControlClearRoomDataEvent);
            CommonComponent.EventBus.StopListeningEvent<PDSHostControlCheckHostCodeEvent>(OnCheckHostCodeRequestEvent);
            if (null != groupTeleportRegions)
            {
                CommonComponent.EventBus.StopListeningEvent<HostControlRequestGroupTeleportRegionDataEvent>(OnHostControlRequestGroupTeleportRegionDataEvent);
                CommonComponent.EventBus.StopListeningEvent<HostControlRequestGroupTeleportToSpecificRegionEvent>(OnHostControlRequestGroupTeleportToSpecificRegionEvent);
                CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeRequestGroupTeleportEvent>(OnHostControlBeRequestGroupTeleportEvent);
            }

            // Nulled only after unsubscribing, so no message handler below can reach the null
            // status.
            hostControlStatus = null;
            DebugGUIMenuManager.UnregisterGUIMenuFunc("HostControl");

            Debug.Log("[HostControlDevice][OnDisable][Leave]");
        }

        /// <summary>
        /// Awake runs before OnEnable, so a master client issues its clear request before the first
        /// status fetch. The two replies come back through separate callbacks.
        /// </summary>
        void Awake()
        {
            Debug.Log("[HostControlDevice][Awake]");
            // Clear all host control data if I am the master client
            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            if (multiplayerMgr.IsMasterClient())
            {
                // Only the master client clears. SendClearHostControlStatusDataRequest sends
                // nothing without full session data.
                SendClearHostControlStatusDataRequest();
            }
        }

        /// <summary>
        /// The pause callback is added here and removed in OnDestroy, not in OnEnable and
        /// OnDisable, so a disabled device still fetches again after a resume.
        /// </summary>
        void Start()
        {
            Debug.Log("[HostControlDevice][Start][Enter]");

            // Application Life Cycle
            if (null != VRMeetingAppLifeCycleManager.instance)
            {
                // The priority value orders this callback among the other pause listeners.
                VRMeetingAppLifeCycleManager.instance.RegisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.HostControlDevice,OnApplicationPauseCallback);
            }

            VRMeetingDataManager dataMgr = VRMeetingDataManager.instance;
            if (dataMgr.SessionData == null || dataMgr.SessionData.CurrentMeetingRoomData == null)
            {
                // Without meeting room data the host flag and the player info are left untouched.
                return;
            }

            Debug.Log("[HostControlDevice][Start] User : " + dataMgr.UsersData.Me.Profile.Id + " is host : " + dataMgr.SessionData.CurrentMeetingRoomData.IsHost);
            // The host flag comes from the room data the session joined with. It is then copied
            // into the local player info handed to the network manager, so that info matches the
            // new flag.
            dataMgr.UsersData.SetMyIsHost(dataMgr.SessionData.CurrentMeetingRoomData.IsHost);

            CommonComponent.PlayerInfo playerInfo = VRMeetingMultiplayerManager.instance.GetLocalPlayerInfo();
            // The same republish step follows every host change in this class, in both co-host
            // handlers too.
            CommonComponent.NetworkManager.instance.SetPlayerInfo(playerInfo);

            Debug.Log("[HostControlDevice][Start][Leave]");
        }

        /// <summary>
        /// Pairs with the registration in Start.
        /// </summary>
        void OnDestroy()
        {
            Debug.Log("[HostControlDevice][OnDestroy][Enter]");
            // Application Life Cycle
            if (null != VRMeetingAppLifeCycleManager.instance)
            {
                VRMeetingAppLifeCycleManager.instance.UnregisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.HostControlDevice, OnApplicationPauseCallback);
            }

            Debug.Log("[HostControlDevice][OnDestroy][Leave]");
        }

        // Debug GUI
        void OnGUIUpdate()
        {
            // Draws the debug menu on every GUI pass for hosts. Each button raises the UI trigger
            // event that the real panel would raise, so a click runs the full handler path instead
            // of changing state here.
            User me = VRMeetingDataManager.instance.UsersData.Me;
            // Non-hosts see nothing, and neither does a host before hostControlStatus exists.
            if (!me.IsHost || null == hostControlStatus)
            {
                return;
            }

            GUILayout.Label("==================================");

            // Room flags
            GUILayout.BeginHorizontal();
            // Each room button offers the action opposite to the current flag, so its label flips
            // once the flag changes.
            if (!hostControlStatus.IsRoomMute)
            {
                if (GUILayout.Button("MuteAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerMuteAllUsersEvent(true));
                }
            }
            else
            {
                if (GUILayout.Button("UnMuteAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerMuteAllUsersEvent(false));
                }
            }
            if (!hostControlStatus.IsRoomForceSeat)
            {
                // Locking seats also locks teleport, while UnLockSeatAll leaves teleport locked.
                if (GUILayout.Button("LockSeatAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockTeleportAllUsersEvent(true));
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockToSeatAllUsersEvent(true));
                }
            }
            else
            {
                if (GUILayout.Button("UnLockSeatAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockToSeatAllUsersEvent(false));
                }
            }

            if (!hostControlStatus.IsRoomTeleportLock)
            {
                if (GUILayout.Button("LockTeleportAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockTeleportAllUsersEvent(true));
                }
            }
            else
            {
                // Releasing teleport here also releases the forced seat, the reverse of
                // LockSeatAll.
                if (GUILayout.Button("UnLockTeleportAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockTeleportAllUsersEvent(false));
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockToSeatAllUsersEvent(false));
                }
            }
            if (!hostControlStatus.IsRoomShareLock)
            {
                if (GUILayout.Button("LockShareAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockShareAllUsersEvent(true));
                }
            }
            else
            {
                if (GUILayout.Button("UnLockShareAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockShareAllUsersEvent(false));
                }
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (!hostControlStatus.IsRoom3dDrawingLock)
            {
                if (GUILayout.Button("LockDrawingAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoom3dDrawingEvent(true));
                }
            }
            else
            {
                if (GUILayout.Button("UnLockDrawingAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoom3dDrawingEvent(false));
                }
            }
            if (!hostControlStatus.IsRoomSnapshotLock)
            {
                if (GUILayout.Button("LockCameraAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockSnapshotEvent(true));
                }
            }
            else
            {
                if (GUILayout.Button("UnLockCameraAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockSnapshotEvent(false));
                }
            }
            if (!hostControlStatus.IsRoomLaserPenLock)
            {
                if (GUILayout.Button("LockLaserAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomLaserEvent(true));
                }
            }
            else
            {
                if (GUILayout.Button("UnLockLaserAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomLaserEvent(false));
                }
            }
            if (!hostControlStatus.IsRoomTeamNoteLock)
            {
                if (GUILayout.Button("LockNoteAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomTeamNoteEvent(true));
                }
            }
            else
            {
                if (GUILayout.Button("UnLockNoteAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomTeamNoteEvent(false));
                }
            }
            if (!hostControlStatus.IsRoomEmojiLock)
            {
                if (GUILayout.Button("LockEmojiAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomEmojiEvent(true));
                }
            }
            else
            {
                if (GUILayout.Button("UnLockEmojiAll"))
                {
                    CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomEmojiEvent(false));
                }
            }
            GUILayout.EndHorizontal();

            GUILayout.Label("==================================");

            // Individual user
            int userCount = VRMeetingDataManager.instance.UsersData.AllOnlineUsers.Length;
            // Lists every online user except the local one. Null entries are skipped.
            for (int i = 0; i < userCount; i++)
            {
                User user = VRMeetingDataManager.instance.UsersData.AllOnlineUsers[i];
                if (null == user)
                {
                    continue;
                }
                if (user.Profile.Id == me.Profile.Id)
                {
                    continue;
                }
                string userId = user.Profile.Id;

                GUILayout.Label(user.Profile.Name + " isHost:" + user.IsHost);

                GUILayout.BeginHorizontal();

                // A user who is already host only gets the unassign button. Non-hosts get assign
                // plus the two per-user mute buttons, the only personal locks offered here.
                if (user.IsHost)
                {
                    if (GUILayout.Button("UnAssign CoHost"))
                    {
                        CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerUnAssignCoHostSingleUserEvent(userId));
                    }
                }
                else
                {
                    if (GUILayout.Button("Assign CoHost"))
                    {
                        CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerAssignCoHostSingleUserEvent(userId));
                    }

                    if (GUILayout.Button("LockToMute"))
                    {
                        CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerMuteSingleUsersEvent(userId, true));
                    }
                    if (GUILayout.Button("UnlockToMute"))
                    {
                        CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerMuteSingleUsersEvent(userId, false));
                    }
                }

                GUILayout.EndHorizontal();

                GUILayout.Label("==================================");
            }
        }
        
        #region Check Host Code Logic
        /// <summary>
        /// Checks a host code with the web service. Without file room data no request is sent and
        /// no result event is raised, so a waiting UI gets no answer.
        /// </summary>
        void OnCheckHostCodeRequestEvent(PDSHostControlCheckHostCodeEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnCheckHostCodeRequestEvent][Start] hostCode : " + inEvent.hostCode);

            if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentFileRoomData)
            {
                return;
            }

            VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();

            CheckHostCodeModel checkHostCodeModel = new CheckHostCodeModel();
            checkHostCodeModel.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            checkHostCodeModel.version = Version.GetFullVersion();
            checkHostCodeModel.hostCode = inEvent.hostCode;
            // The answer arrives through one of the two callbacks below, and both raise
            // PDSHostControlCheckHostCodeResultEvent.
            webServiceHelper.CheckHostCodeValidRequest(checkHostCodeModel, OnCheckHostCodeRequestSucc, OnCheckHostCodeRequestFailed);

            Debug.Log("[HostControlDevice][OnCheckHostCodeRequestEvent][Leave]");
        }

        void OnCheckHostCodeRequestSucc(string inData)
        {
            Debug.Log("[HostControlDevice][OnCheckHostCodeRequestSucc] data:" + inData);
            // Only the exact reply "true" counts as valid. Any other text, "True" included, gives
            // false, because string.Equals compares ordinally and case-sensitively.
            CommonComponent.EventBus.TriggerEvent(new PDSHostControlCheckHostCodeResultEvent(inData.Equals("true")));
        }

        void OnCheckHostCodeRequestFailed(string inError)
        {
            Debug.LogError("[HostControlDevice][OnCheckHostCodeRequestFailed] error:" + inError);
            // A failed request reports the code as invalid, so the UI always gets a result once
            // the request was sent.
            CommonComponent.EventBus.TriggerEvent(new PDSHostControlCheckHostCodeResultEvent(false));
        }
        #endregion

        #region Host control - Individual
        /// <summary>
        /// Individual mute from the host UI, also raised by OnOtherPlayerJoinedRoom for newcomers.
        /// The room message goes out first, then the cache entry is updated or created, then the
        /// server row for this one user is written.
        /// </summary>
        void OnHostControlUiTriggerMuteSingleUsersEvent(HostControlUiTriggerMuteSingleUsersEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlUiTriggerMuteSingleUsersEvent] target slave player : " + inEvent.PlayerId + ", mute : " + inEvent.IsMute);

            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            // Sent before the cache and the server write, so the target reacts even if the write
            // fails.
            multiplayerMgr.SendHostControlMuteSingleUserMessage(inEvent.PlayerId, inEvent.IsMute);

            // Cache it locally
            if (individualUserDatas.ContainsKey(inEvent.PlayerId))
            {
                // Only IsMute changes. The other flags of an existing entry are kept, and a new
                // entry starts with them false.
                individualUserDatas[inEvent.PlayerId].IsMute = inEvent.IsMute;
            }
            else
            {
                HostControlIndividualUserData individualUserData = new HostControlIndividualUserData();
                individualUserData.IsMute = inEvent.IsMute;
                individualUserDatas.Add(inEvent.PlayerId, individualUserData);
            }
            PrintIndividualUserStatus();

            // Remark:
            // We trigger the event first...then send signl to update the setting to server
            // Thus, if the leave the room very shortly...we might not be able to update the setting to server
            // But, the row might not be created yet, either (if this is the first time to inform someone about the setting)
            // Even if succeed.... The other clients might not receive the signal because we leave the room
            // So, this is the situation that we leave the room shortly after we make the forced operation
            string[] userId = new string[] { inEvent.PlayerId };
            // The write carries this host's authentication code and the room token.
            // SetHostControlIndividualUserMuteRequest sends nothing without full session data, and
            // then the message and cache stay ahead of the server.
            SetHostControlIndividualUserMuteRequest(userId, inEvent.IsMute, OnSetHostControlIndividualUserMuteRequestComplete, OnSetHostControlIndividualUserMuteRequestError);
        }

        /// <summary>
        /// Same order as the mute handler: message, cache, server. Only IsLockTeleport of the entry
        /// changes.
        /// </summary>
        void OnHostControlUiTriggerLockTeleportSingleUserEvent(HostControlUiTriggerLockTeleportSingleUserEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlUiTriggerLockTeleportSingleUserEvent] target slave player : " + inEvent.PlayerId + ", lock : " + inEvent.IsLock);

            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            multiplayerMgr.SendHostControlLockTeleportSingleUserMessage(inEvent.PlayerId, inEvent.IsLock);

            // Cache it locally
            if (individualUserDatas.ContainsKey(inEvent.PlayerId))
            {
                individualUserDatas[inEvent.PlayerId].IsLockTeleport = inEvent.IsLock;
            }
            else
            {
                HostControlIndividualUserData individualUserData = new HostControlIndividualUserData();
                individualUserData.IsLockTeleport = inEvent.IsLock;
                individualUserDatas.Add(inEvent.PlayerId, individualUserData);
            }
            PrintIndividualUserStatus();

            // Remark:
            // We trigger the event first...then send signl to update the setting to server
            // Thus, if the leave the room very shortly...we might not be able to update the setting to server
            // But, the row might not be created yet, either (if this is the first time to inform someone about the setting)
            // Even if succeed.... The other clients might not receive the signal because we leave the room
            // So, this is the situation that we leave the room shortly after we make the forced operation
            string[] userId = new string[] { inEvent.PlayerId };
            SetHostControlIndividualUserLockTeleportRequest(userId, inEvent.IsLock, OnSetHostControlIndividualUserLockTeleportRequestComplete, OnSetHostControlIndividualUserLockTeleportRequestError);
        }

        /// <summary>
        /// Share lock for one user in the same order. A new entry records only IsLockShare, with
        /// the other flags false.
        /// </summary>
        void OnHostControlUiTriggerLockShareSingleUserEvent(HostControlUiTriggerLockShareSingleUserEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlUiTriggerLockShareSingleUserEvent] target slave player : " + inEvent.PlayerId + ", lock : " + inEvent.IsLock);

            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            multiplayerMgr.SendHostControlLockShareSingleUserMessage(inEvent.PlayerId, inEvent.IsLock);

            // Cache it locally
            if (individualUserDatas.ContainsKey(inEvent.PlayerId))
            {
                individualUserDatas[inEvent.PlayerId].IsLockShare = inEvent.IsLock;
            }
            else
            {
                HostControlIndividualUserData individualUserData = new HostControlIndividualUserData();
                individualUserData.IsLockShare = inEvent.IsLock;
                individualUserDatas.Add(inEvent.PlayerId, individualUserData);
            }
            PrintIndividualUserStatus();

            // Remark:
            // We trigger the event first...then send signl to update the setting to server
            // Thus, if the leave the room very shortly...we might not be able to update the setting to server
            // But, the row might not be created yet, either (if this is the first time to inform someone about the setting)
            // Even if succeed.... The other clients might not receive the signal because we leave the room
            // So, this is the situation that we leave the room shortly after we make the forced operation
            string[] userId = new string[] { inEvent.PlayerId };
            SetHostControlIndividualUserLockShareRequest(userId, inEvent.IsLock, OnSetHostControlIndividualUserLockShareRequestComplete, OnSetHostControlIndividualUserLockShareRequestError);
        }

        /// <summary>
        /// Locking and unlocking use different messages. A lock asks the user for table 0 and seat
        /// -1, which the receiver turns into a specific-seat lock with no seat chosen. An unlock
        /// uses the plain lock-to-seat message.
        /// </summary>
        void OnHostControlUiTriggerLockToSeatSingleUserEvent(HostControlUiTriggerLockToSeatSingleUserEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlUiTriggerLockToSeatSingleUserEvent] target slave player : " + inEvent.PlayerId + ", lock : " + inEvent.IsLock);

            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            if (inEvent.IsLock)
            {
                // Seat -1 is the value used throughout for no particular seat, as in the room-wide
                // assignment when free seats run out.
                multiplayerMgr.SendHostControlLockToSpecificSeatSingleUserMessage(inEvent.PlayerId,0,-1);
            }
            else
            {
                multiplayerMgr.SendHostControlLockToSeatSingleUserMessage(inEvent.PlayerId, inEvent.IsLock);
            }
            

            // Cache it locally
            if (individualUserDatas.ContainsKey(inEvent.PlayerId))
            {
                individualUserDatas[inEvent.PlayerId].IsLockToSeat = inEvent.IsLock;
            }
            else
            {
                HostControlIndividualUserData individualUserData = new HostControlIndividualUserData();
                individualUserData.IsLockToSeat = inEvent.IsLock;
                individualUserDatas.Add(inEvent.PlayerId, individualUserData);
            }
            PrintIndividualUserStatus();

            // Remark:
            // We trigger the event first...then send signl to update the setting to server
            // Thus, if the leave the room very shortly...we might not be able to update the setting to server
            // But, the row might not be created yet, either (if this is the first time to inform someone about the setting)
            // Even if succeed.... The other clients might not receive the signal because we leave the room
            // So, this is the situation that we leave the room shortly after we make the forced operation
            string[] userId = new string[] { inEvent.PlayerId };
            // The request carries only the lock flag, not a table or seat index.
            SetHostControlIndividualUserLockToSeatRequest(userId, inEvent.IsLock, OnSetHostControlIndividualUserLockToSeatRequestComplete, OnSetHostControlIndividualUserLockToSeatRequestError);
        }
        #endregion

        #region Host control - Room scale
        /// <summary>
        /// Room-wide mute. It broadcasts to "all", sets the mute flag of every online user in the
        /// cache, writes every cached id to the server, then saves the room flag. The two server
        /// writes are separate calls, and neither waits for the other.
        /// </summary>
        void OnHostControlUiTriggerMuteAllUsersEvent(HostControlUiTriggerMuteAllUsersEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlUiTriggerMuteAllUsersEvent] mute : " + inEvent.Mute);

            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            // "all" is the target id that OnHostControlBeRequestMuteEvent tests to take the room
            // path.
            multiplayerMgr.SendHostControlMuteAllMessage("all", inEvent.Mute);
            // Updates the cache before the key list is built, so every online user is among the
            // ids sent.
            UpdateAllIndividualUsersData("mute", inEvent.Mute);

            // Remark:
            // We trigger the event first...then send signl to update the setting to server
            // Thus, if the leave the room very shortly...we might not be able to update the setting to server
            // But, the row might not be created yet, either (if this is the first time to inform someone about the setting)
            // Even if succeed.... The other clients might not receive the signal because we leave the room
            // So, this is the situation that we leave the room shortly after we make the forced operation
            List<string> userIds = new List<string>();
            userIds.Clear();
            // The key list also holds users who are cached but no longer online. Their server rows
            // get the new value, though UpdateAllIndividualUsersData left their cached flags
            // unchanged.
            foreach (KeyValuePair<string, HostControlIndividualUserData> kvp in individualUserDatas)
            {
                userIds.Add(kvp.Key);
            }
            SetHostControlIndividualUserMuteRequest(userIds.ToArray(), inEvent.Mute, OnSetHostControlIndividualUserMuteRequestComplete, OnSetHostControlIndividualUserMuteRequestError);

            // The flag is written into the shared status object and the whole object is saved, so
            // any other flag changed locally but not yet saved goes with it.
            if (hostControlStatus == null)
            {
                hostControlStatus = new HostControlStatusData();
            }
            hostControlStatus.IsRoomMute = inEvent.Mute;
            SetHostControlStatusData(hostControlStatus, OnSetHostControlStatusDataRoomMuteComplete, OnSetHostControlStatusDataError);
        }

        /// <summary>
        /// Room-wide teleport lock. It follows the same steps as room mute with the teleport flag,
        /// and its save callback only logs.
        /// </summary>
        void OnHostControlUiTriggerLockTeleportAllUsersEvent(HostControlUiTriggerLockTeleportAllUsersEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnOnHostControlUiTriggerLockTeleportAllUsersEvent] lock : " + inEvent.Lock);

            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            multiplayerMgr.SendHostControlLockTeleportAllMessage("all", inEvent.Lock);
            UpdateAllIndividualUsersData("teleport", inEvent.Lock);

            // Remark:
            // We trigger the event first...then send signl to update the setting to server
            // Thus, if the leave the room very shortly...we might not be able to update the setting to server
            // But, the row might not be created yet, either (if this is the first time to inform someone about the setting)
            // Even if succeed.... The other clients might not receive the signal because we leave the room
            // So, this is the situation that we leave the room shortly after we make the forced operation
            List<string> userIds = new List<string>();
            userIds.Clear();
            foreach (KeyValuePair<string, HostControlIndividualUserData> kvp in individualUserDatas)
            {
                userIds.Add(kvp.Key);
            }
            SetHostControlIndividualUserLockTeleportRequest(userIds.ToArray(), inEvent.Lock, OnSetHostControlIndividualUserLockTeleportRequestComplete, OnSetHostControlIndividualUserLockTeleportRequestError);

            if (hostControlStatus == null)
            {
                hostControlStatus = new HostControlStatusData();
            }
            hostControlStatus.IsRoomTeleportLock = inEvent.Lock;
            SetHostControlStatusData(hostControlStatus, OnSetHostControlStatusDataRoomTeleportComplete, OnSetHostControlStatusDataError);
        }

        /// <summary>
        /// Room-wide share lock, the same steps as room mute with the share flag.
        /// </summary>
        void OnHostControlUiTriggerLockShareAllUsersEvent(HostControlUiTriggerLockShareAllUsersEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlUiTriggerLockShareAllUsersEvent] lock : " + inEvent.Lock);

            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            multiplayerMgr.SendHostControlLockShareAllMessage("all", inEvent.Lock);
            UpdateAllIndividualUsersData("share", inEvent.Lock);

            // Remark:
            // We trigger the event first...then send signl to update the setting to server
            // Thus, if the leave the room very shortly...we might not be able to update the setting to server
            // But, the row might not be created yet, either (if this is the first time to inform someone about the setting)
            // Even if succeed.... The other clients might not receive the signal because we leave the room
            // So, this is the situation that we leave the room shortly after we make the forced operation
            List<string> userIds = new List<string>();
            userIds.Clear();
            foreach (KeyValuePair<string, HostControlIndividualUserData> kvp in individualUserDatas)
            {
                userIds.Add(kvp.Key);
            }
            SetHostControlIndividualUserLockShareRequest(userIds.ToArray(), inEvent.Lock, OnSetHostControlIndividualUserLockShareRequestComplete, OnSetHostControlIndividualUserLockShareRequestError);

            if (hostControlStatus == null)
            {
                hostControlStatus = new HostControlStatusData();
            }
            hostControlStatus.IsRoomShareLock = inEvent.Lock;
            SetHostControlStatusData(hostControlStatus, OnSetHostControlStatusDataRoomShareComplete, OnSetHostControlStatusDataError);
        }

        /// <summary>
        /// Room-wide seat lock. The "all" message goes out at once either way. Locking then waits
        /// for the table data so each user can be given a seat, and the cache, rows and room flag
        /// are saved in OnGetTableStatusFromServerComplete. Unlocking saves them right here.
        /// </summary>
        void OnHostControlUiTriggerLockToSeatAllUsersEvent(HostControlUiTriggerLockToSeatAllUsersEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlUiTriggerLockToSeatAllUsersEvent] send message to unlock all users, lock : " + inEvent.Lock);
            
            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            multiplayerMgr.SendHostControlLockToSeatAllMessage("all", inEvent.Lock);

            // This indicator is hidden by OnSetHostControlStatusDataRoomForceSeatComplete once the
            // room flag is saved, for both lock and unlock.
            CommonComponent.EventBus.TriggerEvent(new HostControlRequestUiShowLoadingEvent(true, HostControlCommand.LockToSeat));

            if (inEvent.Lock)
            {
                // Locking continues in the table callback; nothing else below runs for the lock
                // case.
                GetTableStatusFromServer(OnGetTableStatusFromServerComplete);
            }
            else
            {
                // Unlocking needs no seat lookup, so the cache, the per-user rows and the room
                // flag are written right away.
                UpdateAllIndividualUsersData("seat", inEvent.Lock);

                List<string> userIds = new List<string>();
                userIds.Clear();
                foreach (KeyValuePair<string, HostControlIndividualUserData> kvp in individualUserDatas)
                {
                    userIds.Add(kvp.Key);
                }
                SetHostControlIndividualUserLockToSeatRequest(userIds.ToArray(), inEvent.Lock, OnSetHostControlIndividualUserLockToSeatRequestComplete, OnSetHostControlIndividualUserLockToSeatRequestError);

                if (hostControlStatus == null)
                {
                    hostControlStatus = new HostControlStatusData();
                }
                hostControlStatus.IsRoomForceSeat = inEvent.Lock;
                SetHostControlStatusData(hostControlStatus, OnSetHostControlStatusDataRoomForceSeatComplete, OnSetHostControlStatusDataError);
            }
        }

        /// <summary>
        /// Asks for the room's table data with the file room token and passes the caller's callback
        /// straight to the web helper. Without session data it only logs, so the callback never
        /// runs.
        /// </summary>
        void GetTableStatusFromServer(GetTablesDataCallback inCb)
        {
            Debug.Log("[HostControlDevice][GetTableStatusFromServer]");

            if (null != VRMeetingDataManager.instance.SessionData && null != VRMeetingDataManager.instance.SessionData.CurrentFileRoomData)
            {
                VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();

                GetMeetingTablesInputModel getMeetingTablesInputModel = new GetMeetingTablesInputModel();
                getMeetingTablesInputModel.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                webServiceHelper.GetTablesDataRequest(getMeetingTablesInputModel, inCb);
            }
            else
            {
                Debug.LogError("[HostControlDevice][GetTableStatusFromServer] No current room session data");
            }
        }

        /// <summary>
        /// Assigns seats for a room-wide seat lock from the first table only. Seats with an
        /// occupant are noted by user id, and free seats are collected in index order. Each online
        /// user then gets a specific-seat message, and finally the cache, the per-user rows and the
        /// room flag are saved as locked.
        /// </summary>
        void OnGetTableStatusFromServerComplete(TableData[] inTablesData, TableSharingControlCode inCode)
        {
            Debug.Log("[HostControlDevice][OnGetTableStatusFromServerComplete] Return code : " + inCode.ToString());

            // A missing table, a null first table or a non-OK code falls back to the plain "all"
            // seat lock, where nobody gets a particular seat.
            if (null != inTablesData && inTablesData.Length > 0 && null != inTablesData[0] && TableSharingControlCode.OK == inCode)
            {
                // Collect seating user and empty seat
                List<string> lOccupiedUsers = new List<string>();
                List<int> lEmptySeat = new List<int>();

                // Free seats are collected only when the scene has a current table with seats.
                // Without one, every user without a seat is sent seat -1.
                lOccupiedUsers.Clear();
                lEmptySeat.Clear();

                // Current seat data is saved on client end
                if (null != TableDevice.CurrentTable && null != TableDevice.CurrentTable.Seats)
                {
                    // Check seat data on server
                    for (int i = 0; i < inTablesData[0].seatsList.Count; i++)
                    {
                        // Seat data contains any occupation user
                        if (!string.IsNullOrEmpty(inTablesData[0].seatsList[i].occupiedUserId))
                        {
                            // Occupants are matched by id, so a user already sitting keeps that
                            // seat instead of taking a free one.
                            lOccupiedUsers.Add(inTablesData[0].seatsList[i].occupiedUserId);
                            Debug.Log("[HostControlDevice][OnGetTableStatusFromServerComplete] seat i : " + i + " occuppied by id : " + inTablesData[0].seatsList[i].occupiedUserId);
                        }
                        else
                        {
                            // The index must also exist in the local table's seat array, so server
                            // seats beyond it are never offered. Seats flagged
                            // CanNotBeHostControlLocked are left out of the free list.
                            if (i < TableDevice.CurrentTable.Seats.Length && null != TableDevice.CurrentTable.Seats[i])
                            {
                                if (TableDevice.CurrentTable.Seats[i].CanNotBeHostControlLocked)
                                {
                                    Debug.Log("[HostControlDevice][OnGetTableStatusFromServerComplete] Seat index: " + i + " CanNotBeHostControlLocked, so we don't collect this seat.");
                                    continue;
                                }

                                Debug.Log("[HostControlDevice][OnGetTableStatusFromServerComplete] Collect seat index: " + i + " into candidate.");
                                // No any occupation user
                                // Then this seat is empty so can be a candidate for sitting user
                                lEmptySeat.Add(i);
                            }
                        }
                    }
                }

                // Assign seat to user
                User[] users = VRMeetingDataManager.instance.UsersData.AllOnlineUsers;
                // Example: the server lists seats 0 to 3 with user B on seat 1, and local seat 2
                // is flagged CanNotBeHostControlLocked, so the free list is [0, 3]. With online
                // users A, B, C, D in that order, A gets seat 0, B is told to sit with -1, C gets
                // seat 3, and D finds no seat left and gets -1. The local host is in the list too,
                // and its own specific-seat handler ignores messages on a host.
                for (int i = 0; i < users.Length; i++)
                {
                    if (lOccupiedUsers.Contains(users[i].Profile.Id))
                    {
                        // He already occupied a seat, so just inform user to sit on that seat
                        Debug.Log("[HostControlDevice][OnGetTableStatusFromServerComplete] user :" + users[i].Profile.Id + " has seat, just inform him to sit down");
                        VRMeetingMultiplayerManager.instance.SendHostControlLockToSpecificSeatSingleUserMessage(users[i].Profile.Id, 0, -1);
                    }
                    else
                    {
                        if (lEmptySeat.Count > 0)
                        {
                            // He hasn't seat yet, assign an empty seat to him
                            int seatIndex = lEmptySeat[0];
                            // Taking from the front hands out free seats lowest index first, one
                            // per user.
                            lEmptySeat.RemoveAt(0);

                            Debug.Log("[HostControlDevice][OnGetTableStatusFromServerComplete] Ask user :" + users[i].Profile.Id + " to seat :" + seatIndex);
                            VRMeetingMultiplayerManager.instance.SendHostControlLockToSpecificSeatSingleUserMessage(users[i].Profile.Id, 0, seatIndex);
                        }
                        else
                        {
                            // He hasn't seat yet, and no any empty seat, just let him sit down on the floor
                            Debug.Log("[HostControlDevice][OnGetTableStatusFromServerComplete] no empty seat, ask user :" + users[i].Profile.Id + " to sit down");
                            VRMeetingMultiplayerManager.instance.SendHostControlLockToSpecificSeatSingleUserMessage(users[i].Profile.Id, 0, -1);
                        }
                    }
                }
            }
            else
            {
                // No any table, just let all users sit down on the floor
                Debug.Log("[HostControlDevice][OnGetTableStatusFromServerComplete] no table, just ask all user to sit down");
                // Receivers of the "all" message raise the plain lock-to-seat event, not a
                // specific seat.
                VRMeetingMultiplayerManager.instance.SendHostControlLockToSeatAllMessage("all", true);
            }
            
            // Both outcomes, seats assigned or not, end with every online user cached as
            // seat-locked and the room flag saved as true.
            UpdateAllIndividualUsersData("seat", true);

            List<string> userIds = new List<string>();
            userIds.Clear();
            foreach (KeyValuePair<string, HostControlIndividualUserData> kvp in individualUserDatas)
            {
                userIds.Add(kvp.Key);
            }
            SetHostControlIndividualUserLockToSeatRequest(userIds.ToArray(), true, OnSetHostControlIndividualUserLockToSeatRequestComplete, OnSetHostControlIndividualUserLockToSeatRequestError);

            if (hostControlStatus == null)
            {
                hostControlStatus = new HostControlStatusData();
            }
            hostControlStatus.IsRoomForceSeat = true;
            SetHostControlStatusData(hostControlStatus, OnSetHostControlStatusDataRoomForceSeatComplete, OnSetHostControlStatusDataError);
        }

        /// <summary>
        /// Sends the target id together with this host's own authentication code. The receiver
        /// stores that code in OnVRMeetingMultiplayerHostControlBeAssignedCoHostEvent. Without
        /// meeting room data nothing is sent.
        /// </summary>
        void OnHostControlUiTriggerAssignCoHostSingleUserEvent(HostControlUiTriggerAssignCoHostSingleUserEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlUiTriggerAssignCoHostSingleUserEvent]");

            if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData)
            {
                return;
            }

            VRMeetingMultiplayerManager.instance.SendHostControlAssignCoHostMessage(inEvent.PlayerId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode);
        }

        /// <summary>
        /// Only the target id is sent. No cache or server change happens here, because the receiver
        /// clears its own host state.
        /// </summary>
        void OnHostControlUiTriggerUnAssignCoHostSingleUserEvent(HostControlUiTriggerUnAssignCoHostSingleUserEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlUiTriggerUnAssignCoHostSingleUserEvent]");

            VRMeetingMultiplayerManager.instance.SendHostControlUnAssignCoHostMessage(inEvent.PlayerId);
        }

        /// <summary>
        /// Sets the five tool locks (laser, team note, 3D drawing, snapshot, emoji) together and
        /// saves them in one request. Room messages follow only after the save succeeds, in
        /// OnSetHostControlStatusDataAllComplete, which also hides the three indicators raised
        /// here. Laser and 3D drawing show no indicator.
        /// </summary>
        void OnHostControlUiTriggerLockRoomAllEvent(HostControlUiTriggerLockRoomAllEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlUiTriggerLockRoomAllEvent][Enter] lock : " + inEvent.isLock);

            // Update local data for Host control UI simulation to active button, in case the case not connecting to server
            if (hostControlStatus == null)
            {
                hostControlStatus = new HostControlStatusData();
            }
            hostControlStatus.IsRoomLaserPenLock = inEvent.isLock;
            hostControlStatus.IsRoomTeamNoteLock = inEvent.isLock;
            hostControlStatus.IsRoom3dDrawingLock = inEvent.isLock;
            hostControlStatus.IsRoomSnapshotLock = inEvent.isLock;
            hostControlStatus.IsRoomEmojiLock = inEvent.isLock;

            // Each indicator raised here is matched by a hide in
            // OnSetHostControlStatusDataAllComplete.
            CommonComponent.EventBus.TriggerEvent(new HostControlRequestUiShowLoadingEvent(true, HostControlCommand.LockTeamNote));
            CommonComponent.EventBus.TriggerEvent(new HostControlRequestUiShowLoadingEvent(true, HostControlCommand.LockCamera));
            CommonComponent.EventBus.TriggerEvent(new HostControlRequestUiShowLoadingEvent(true, HostControlCommand.LockEmoji));
            SetHostControlStatusData(hostControlStatus, OnSetHostControlStatusDataAllComplete, OnSetHostControlStatusDataError);

            Debug.Log("[HostControlDevice][OnHostControlUiTriggerLockRoomAllEvent][Leave]");
        }

        /// <summary>
        /// Single tool lock: the flag is set locally, the indicator shown, then the object saved.
        /// The room message and local event wait for the save callback. On a failed save only the
        /// error is logged, so the indicator stays and no message goes out.
        /// </summary>
        void OnHostControlUiTriggerLockSnapshotEvent(HostControlUiTriggerLockSnapshotEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlUiTriggerLockSnapshotEvent][Enter] lock : " + inEvent.isLock);
          
            // Update local data for Host control UI simulation to active button, in case the case not connecting to server
            if (hostControlStatus == null)
            {
                hostControlStatus = new HostControlStatusData();
            }
            hostControlStatus.IsRoomSnapshotLock = inEvent.isLock;

            CommonComponent.EventBus.TriggerEvent(new HostControlRequestUiShowLoadingEvent(true, HostControlCommand.LockCamera));
            SetHostControlStatusData(hostControlStatus, OnSetHostControlStatusDataSnapshotComplete, OnSetHostControlStatusDataError);

            Debug.Log("[HostControlDevice][OnHostControlUiTriggerLockSnapshotEvent][Leave]");
        }

        /// <summary>
        /// Like the snapshot lock but with no indicator. The room message follows the save.
        /// </summary>
        void OnHostControlLockRoom3dDrawingEvent(HostControlUiTriggerLockRoom3dDrawingEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlLockRoom3dDrawingEvent][Enter] lock : " + inEvent.isLock);
            
            // Update local data for Host control UI simulation to active button, in case the case not connecting to server
            if (hostControlStatus == null)
            {
                hostControlStatus = new HostControlStatusData();
            }
            hostControlStatus.IsRoom3dDrawingLock = inEvent.isLock;
            
            SetHostControlStatusData(hostControlStatus, OnSetHostControlStatusData3dDrawComplete, OnSetHostControlStatusDataError);
            
            Debug.Log("[HostControlDevice][OnHostControlLockRoom3dDrawingEvent][Leave]");
        }

        /// <summary>
        /// Laser lock: flag set, whole object saved, message sent from
        /// OnSetHostControlStatusDataLaserComplete.
        /// </summary>
        void OnHostControlLockRoomLaserEvent(HostControlUiTriggerLockRoomLaserEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlLockRoomLaserEvent][Enter] lock : " + inEvent.isLock);

            // Update local data for Host control UI simulation to active button, in case the case not connecting to server
            if (hostControlStatus == null)
            {
                hostControlStatus = new HostControlStatusData();
            }
            hostControlStatus.IsRoomLaserPenLock = inEvent.isLock;
            
            SetHostControlStatusData(hostControlStatus, OnSetHostControlStatusDataLaserComplete, OnSetHostControlStatusDataError);

            Debug.Log("[HostControlDevice][OnHostControlLockRoomLaserEvent][Leave]");
        }

        /// <summary>
        /// Team note lock, with an indicator that its save callback hides.
        /// </summary>
        void OnHostControlLockRoomTeamNoteEvent(HostControlUiTriggerLockRoomTeamNoteEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlLockRoomTeamNoteEvent][Enter] lock : " + inEvent.isLock);
            
            // Update local data for Host control UI simulation to active button, in case the case not connecting to server
            if (hostControlStatus == null)
            {
                hostControlStatus = new HostControlStatusData();
            }
            hostControlStatus.IsRoomTeamNoteLock = inEvent.isLock;

            CommonComponent.EventBus.TriggerEvent(new HostControlRequestUiShowLoadingEvent(true, HostControlCommand.LockTeamNote));
            SetHostControlStatusData(hostControlStatus, OnSetHostControlStatusDataTeamNoteComplete, OnSetHostControlStatusDataError);

            Debug.Log("[HostControlDevice][OnHostControlLockRoomTeamNoteEvent][Leave]");
        }

        /// <summary>
        /// Emoji lock, with an indicator that its save callback hides.
        /// </summary>
        void OnHostControlUiTriggerLockRoomEmojiEvent(HostControlUiTriggerLockRoomEmojiEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlUiTriggerLockRoomEmojiEvent][Enter] lock : " + inEvent.isLock);

            // Update local data for Host control UI simulation to active button, in case the case not connecting to server
            if (hostControlStatus == null)
            {
                hostControlStatus = new HostControlStatusData();
            }
            hostControlStatus.IsRoomEmojiLock = inEvent.isLock;

            CommonComponent.EventBus.TriggerEvent(new HostControlRequestUiShowLoadingEvent(true, HostControlCommand.LockEmoji));
            SetHostControlStatusData(hostControlStatus, OnSetHostControlStatusDataEmojiComplete, OnSetHostControlStatusDataError);

            Debug.Log("[HostControlDevice][OnHostControlUiTriggerLockRoomEmojiEvent][Leave]");
        }
        #endregion

        #region Host Control server return event
        /// <summary>
        /// Handles a mute message from a host. A message naming this client is applied whatever
        /// this client's host status, while an "all" message is applied only to non-hosts. Any
        /// message not naming this client also updates this client's copy of the caches, so its
        /// host panel shows current state if it becomes host.
        /// </summary>
        void OnHostControlBeRequestMuteEvent(VRMeetingMultiplayerHostControlBeRequestMuteEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlBeRequestMuteEvent][Enter]");

            string userId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            Debug.Log("[HostControlDevice][OnHostControlBeRequestMuteEvent] self user : " + userId + ", target user : " + inEvent.SlaveUserId + ", mute : " + inEvent.Mute);

            // Comparing with the own id comes first, so a message naming this client never reaches
            // the cache path below.
            if (inEvent.SlaveUserId == userId)
            {
                // Cache to local because we cannot get self user profile when rejoining meeting (after HC is triggered)
                isBeMuted = inEvent.Mute;

                // Special case : this user is going to be muted / unmuted
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToMuteEvent(inEvent.Mute));

                // Mute 2 Mic for Reflector
                if (inEvent.Mute)
                {
                    // Along with the host-control event, the local mic is muted or unmuted
                    // directly.
                    CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.LocalMic.LocalMicMuteEvent(32));
                }
                else
                {
                    CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.LocalMic.LocalMicUnmuteEvent(32));
                }
            }
            else
            {
                // A message for one other user changes nothing on this client beyond the cache
                // entry below. For "all", missing session data counts as host, so the mute is
                // skipped.
                if ("all" == inEvent.SlaveUserId)
                {
                    // Ignore all user mute request if self is host
                    if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData || VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
                    {
                        Debug.Log("[HostControlDevice][OnHostControlBeRequestMuteEvent] control all user, self is host, no need to mute");
                    }
                    else
                    {
                        Debug.Log("[HostControlDevice][OnHostControlBeRequestMuteEvent] control all user, mute : " + inEvent.Mute);
                        CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToMuteEvent(inEvent.Mute));

                        // Mute 2 Mic for Reflector
                        if (inEvent.Mute)
                        {
                            CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.LocalMic.LocalMicMuteEvent(32));
                        }
                        else
                        {
                            CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.LocalMic.LocalMicUnmuteEvent(32));
                        }
                    }
                }

                // Update internal data structure
                if ("all" == inEvent.SlaveUserId)
                {
                    // The status exists here: while enabled, every path that clears it recreates
                    // it at once.
                    hostControlStatus.IsRoomMute = inEvent.Mute;

                    Debug.Log("[HostControlDevice][OnHostControlBeRequestMuteEvent] request UI to update");
                    CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiRoomScaleBtnStatusEvent(hostControlStatus));

                    Debug.Log("[HostControlDevice][OnHostControlBeRequestMuteEvent] try to update internal data, sender : " + inEvent.senderPlayerId);
                    // Every online user except the sender gets the new flag, this client included.
                    int userCount = VRMeetingDataManager.instance.UsersData.AllOnlineUsers.Length;
                    for (int i = 0; i < userCount; i++)
                    {                        
                        // Only users online when the message arrives are covered. On the host
                        // side, OnOtherPlayerJoinedRoom re-applies locks to later joiners.
                        string slaveUserId = VRMeetingDataManager.instance.UsersData.AllOnlineUsers[i].Profile.Id;

                        // Remark:
                        // - SDK don't notify myself...so here will not operate myself
                        if (inEvent.senderPlayerId != slaveUserId)
                        {
                            Debug.Log("[HostControlDevice][OnHostControlBeRequestMuteEvent] update user : " + slaveUserId + " to mute : " + inEvent.Mute);
                            if (individualUserDatas.ContainsKey(slaveUserId))
                            {
                                individualUserDatas[slaveUserId].IsMute = inEvent.Mute;
                            }
                            else
                            {
                                HostControlIndividualUserData individualUserData = new HostControlIndividualUserData();
                                individualUserData.IsMute = inEvent.Mute;
                                individualUserDatas.Add(slaveUserId, individualUserData);
                            }
                        }
                    }
                }
                else
                {
                    // A single named user gets an entry if none exists, with only IsMute set.
                    Debug.Log("[HostControlDevice][OnHostControlBeRequestMuteEvent] try to update internal data, slave user : " + inEvent.SlaveUserId + " to mute : " + inEvent.Mute);
                    if (individualUserDatas.ContainsKey(inEvent.SlaveUserId))
                    {
                        individualUserDatas[inEvent.SlaveUserId].IsMute = inEvent.Mute;
                    }
                    else
                    {
                        HostControlIndividualUserData individualUserData = new HostControlIndividualUserData();
                        individualUserData.IsMute = inEvent.Mute;
                        individualUserDatas.Add(inEvent.SlaveUserId, individualUserData);
                    }
                }

                PrintIndividualUserStatus();

                // Inform UI to update
                CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiIndUserEvent(individualUserDatas));
            }

            Debug.Log("[HostControlDevice][OnHostControlBeRequestMuteEvent][Leave]");
        }

        /// <summary>
        /// Same shape as the mute handler. A message naming this client is ignored, with an error
        /// log, when this client is host or has no session data, and no mic events are involved.
        /// </summary>
        void OnHostControlBeRequestLockTeleportEvent(VRMeetingMultiplayerHostControlBeRequestLockTeleportEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockTeleportEvent][Enter]");

            string userId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockTeleportEvent] self user : " + userId + ", target user : " + inEvent.SlaveUserId + ", lock teleport : " + inEvent.Lock);

            // Unlike mute, a personal teleport lock never applies to a host.
            if (inEvent.SlaveUserId == userId)
            {
                // Process self lock request:
                // - Ignore it if he is host
                if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData || VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
                {
                    Debug.LogError("[HostControlDevice][OnHostControlBeRequestLockTeleportEvent] Another host sent request to lock host, ignore it");
                }
                else
                {
                    // Cache to local because we cannot get self user profile when rejoining meeting (after HC is triggered)
                    isBeLockedTeleport = inEvent.Lock;

                    CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockTeleportEvent(inEvent.Lock, ""));
                }
            }
            else
            {
                if ("all" == inEvent.SlaveUserId)
                {
                    // Ignore all user lock request if self is host
                    if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData || VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
                    {
                        Debug.Log("[HostControlDevice][OnHostControlBeRequestLockTeleportEvent] control all user, lock teleport, self is host, no need to lock");
                    }
                    else
                    {
                        Debug.Log("[HostControlDevice][OnHostControlBeRequestLockTeleportEvent] control all user, lock teleport : " + inEvent.Lock);
                        CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockTeleportEvent(inEvent.Lock, ""));
                    }
                }

                // Update internal data structure
                if ("all" == inEvent.SlaveUserId)
                {
                    hostControlStatus.IsRoomTeleportLock = inEvent.Lock;

                    Debug.Log("[HostControlDevice][OnHostControlBeRequestLockTeleportEvent] request UI to update");
                    CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiRoomScaleBtnStatusEvent(hostControlStatus));

                    Debug.Log("[HostControlDevice][OnHostControlBeRequestLockTeleportEvent] try to update internal data, sender : " + inEvent.senderPlayerId);
                    int userCount = VRMeetingDataManager.instance.UsersData.AllOnlineUsers.Length;
                    for (int i = 0; i < userCount; i++)
                    {
                        string slaveUserId = VRMeetingDataManager.instance.UsersData.AllOnlineUsers[i].Profile.Id;
                        // Remark:
                        // - SDK don't notify myself...so here will not operate myself
                        if (inEvent.senderPlayerId != slaveUserId)
                        {
                            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockTeleportEvent] update user : " + slaveUserId + " to lock teleport : " + inEvent.Lock);
                            if (individualUserDatas.ContainsKey(slaveUserId))
                            {
                                individualUserDatas[slaveUserId].IsLockTeleport = inEvent.Lock;
                            }
                            else
                            {
                                HostControlIndividualUserData individualUserData = new HostControlIndividualUserData();
                                individualUserData.IsLockTeleport = inEvent.Lock;
                                individualUserDatas.Add(slaveUserId, individualUserData);
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log("[HostControlDevice][OnHostControlBeRequestLockTeleportEvent] try to update internal data, slave user : " + inEvent.SlaveUserId + " to lock teleport : " + inEvent.Lock);
                    if (individualUserDatas.ContainsKey(inEvent.SlaveUserId))
                    {
                        individualUserDatas[inEvent.SlaveUserId].IsLockTeleport = inEvent.Lock;
                    }
                    else
                    {
                        HostControlIndividualUserData individualUserData = new HostControlIndividualUserData();
                        individualUserData.IsLockTeleport = inEvent.Lock;
                        individualUserDatas.Add(inEvent.SlaveUserId, individualUserData);
                    }
                }

                PrintIndividualUserStatus();

                // Inform UI to update
                CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiIndUserEvent(individualUserDatas));
            }

            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockTeleportEvent][Leave]");
        }

        /// <summary>
        /// Unlike teleport and seat, a share lock naming this client is applied even to a host. The
        /// "all" form still skips hosts.
        /// </summary>
        void OnHostControlBeRequestLockShareEvent(VRMeetingMultiplayerHostControlBeRequestLockShareEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockShareEvent][Enter]");

            string userId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockShareEvent] self user : " + userId + ", target user : " + inEvent.SlaveUserId + ", lock share : " + inEvent.Lock);

            if (inEvent.SlaveUserId == userId)
            {
                // Cache to local because we cannot get self user profile when rejoining meeting (after HC is triggered)
                isBeLockedShare = inEvent.Lock;

                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockShareEvent(inEvent.Lock));
            }
            else
            {
                if ("all" == inEvent.SlaveUserId)
                {
                    // Ignore all user lock request if self is host
                    if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData || VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
                    {
                        Debug.Log("[HostControlDevice][OnHostControlBeRequestLockShareEvent] control all user, lock share, self is host, no need to lock");
                    }
                    else
                    {
                        Debug.Log("[HostControlDevice][OnHostControlBeRequestLockShareEvent] control all user, lock share : " + inEvent.Lock);
                        CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockShareEvent(inEvent.Lock));
                    }
                }

                // Update internal data structure
                if ("all" == inEvent.SlaveUserId)
                {
                    hostControlStatus.IsRoomShareLock = inEvent.Lock;

                    Debug.Log("[HostControlDevice][OnHostControlBeRequestLockShareEvent] request UI to update");
                    CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiRoomScaleBtnStatusEvent(hostControlStatus));

                    Debug.Log("[HostControlDevice][OnHostControlBeRequestLockShareEvent] try to update internal data, sender : " + inEvent.senderPlayerId);
                    int userCount = VRMeetingDataManager.instance.UsersData.AllOnlineUsers.Length;
                    for (int i = 0; i < userCount; i++)
                    {
                        string slaveUserId = VRMeetingDataManager.instance.UsersData.AllOnlineUsers[i].Profile.Id;
                        // Remark:
                        // - SDK don't notify myself...so here will not operate myself
                        if (inEvent.senderPlayerId != slaveUserId)
                        {
                            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockShareEvent] update user : " + slaveUserId + " to lock share : " + inEvent.Lock);
                            if (individualUserDatas.ContainsKey(slaveUserId))
                            {
                                individualUserDatas[slaveUserId].IsLockShare = inEvent.Lock;
                            }
                            else
                            {
                                HostControlIndividualUserData individualUserData = new HostControlIndividualUserData();
                                individualUserData.IsLockShare = inEvent.Lock;
                                individualUserDatas.Add(slaveUserId, individualUserData);
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log("[HostControlDevice][OnHostControlBeRequestLockShareEvent] try to update internal data, slave user : " + inEvent.SlaveUserId + " to lock share : " + inEvent.Lock);
                    if (individualUserDatas.ContainsKey(inEvent.SlaveUserId))
                    {
                        individualUserDatas[inEvent.SlaveUserId].IsLockShare = inEvent.Lock;
                    }
                    else
                    {
                        HostControlIndividualUserData individualUserData = new HostControlIndividualUserData();
                        individualUserData.IsLockShare = inEvent.Lock;
                        individualUserDatas.Add(inEvent.SlaveUserId, individualUserData);
                    }
                }

                PrintIndividualUserStatus();

                // Inform UI to update
                CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiIndUserEvent(individualUserDatas));
            }

            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockShareEvent][Leave]");
        }

        /// <summary>
        /// In this class the single-user form of this message is sent for individual unlocks and by
        /// UpdateLockSeatState. Individual locks use the specific-seat message, and room locks the
        /// "all" form handled below.
        /// </summary>
        void OnHostControlBeRequestLockToSeatEvent(VRMeetingMultiplayerHostControlBeRequestLockToSeatEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockToSeatEvent][Enter]");

            string userId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockToSeatEvent] self user : " + userId + ", target user : " + inEvent.SlaveUserId + ", lock to seat : " + inEvent.Lock);

            if (inEvent.SlaveUserId == userId)
            {
                // Process self lock request:
                // - Ignore it if he is host
                if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData || VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
                {
                    Debug.LogError("[HostControlDevice][OnHostControlBeRequestLockTeleportEvent] Another host sent request to lock host, ignore it");
                }
                else
                {
                    // Cache to local because we cannot get self user profile when rejoining meeting (after HC is triggered)
                    isBeLockedToSeat = inEvent.Lock;

                    CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockToSeatEvent(inEvent.Lock));
                }
            }
            else
            {
                if ("all" == inEvent.SlaveUserId)
                {
                    // Ignore all user lock request if self is host
                    if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData || VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
                    {
                        Debug.Log("[HostControlDevice][OnHostControlBeRequestLockToSeatEvent] control all user, lock to seat, self is host, no need to lock");
                    }
                    else
                    {
                        Debug.Log("[HostControlDevice][OnHostControlBeRequestLockToSeatEvent] control all user, lock to seat : " + inEvent.Lock);
                        CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockToSeatEvent(inEvent.Lock));
                    }
                }

                // Update internal data structure
                if ("all" == inEvent.SlaveUserId)
                {
                    hostControlStatus.IsRoomForceSeat = inEvent.Lock;

                    Debug.Log("[HostControlDevice][OnHostControlBeRequestLockToSeatEvent] request UI to update");
                    CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiRoomScaleBtnStatusEvent(hostControlStatus));

                    Debug.Log("[HostControlDevice][OnHostControlBeRequestLockToSeatEvent] try to update internal data, sender : " + inEvent.senderPlayerId);
                    int userCount = VRMeetingDataManager.instance.UsersData.AllOnlineUsers.Length;
                    for (int i = 0; i < userCount; i++)
                    {
                        string slaveUserId = VRMeetingDataManager.instance.UsersData.AllOnlineUsers[i].Profile.Id;
                        // Remark:
                        // - SDK don't notify myself...so here will not operate myself
                        if (inEvent.senderPlayerId != slaveUserId)
                        {
                            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockToSeatEvent] update user : " + slaveUserId + " to lock to seat : " + inEvent.Lock);
                            if (individualUserDatas.ContainsKey(slaveUserId))
                            {
                                individualUserDatas[slaveUserId].IsLockToSeat = inEvent.Lock;
                            }
                            else
                            {
                                HostControlIndividualUserData individualUserData = new HostControlIndividualUserData();
                                individualUserData.IsLockToSeat = inEvent.Lock;
                                individualUserDatas.Add(slaveUserId, individualUserData);
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log("[HostControlDevice][OnHostControlBeRequestLockToSeatEvent] try to update internal data, slave user : " + inEvent.SlaveUserId + " to lock to seat : " + inEvent.Lock);
                    if (individualUserDatas.ContainsKey(inEvent.SlaveUserId))
                    {
                        individualUserDatas[inEvent.SlaveUserId].IsLockToSeat = inEvent.Lock;
                    }
                    else
                    {
                        HostControlIndividualUserData individualUserData = new HostControlIndividualUserData();
                        individualUserData.IsLockToSeat = inEvent.Lock;
                        individualUserDatas.Add(inEvent.SlaveUserId, individualUserData);
                    }
                }

                PrintIndividualUserStatus();

                // Inform UI to update
                CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiIndUserEvent(individualUserDatas));
            }

            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockToSeatEvent][Leave]");
        }

        /// <summary>
        /// Room laser lock message. Every client stores the flag, but only non-hosts get the lock
        /// event, so hosts keep the laser. The UI refresh goes to all.
        /// </summary>
        void OnHostControlBeRequestLockLaserEvent(VRMeetingMultiplayerHostControlBeRequestLockLaserEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockLaserEvent][Enter] lock : " + inEvent.Lock);

            // Update internal data structure
            hostControlStatus.IsRoomLaserPenLock = inEvent.Lock;

            if (null != VRMeetingDataManager.instance.SessionData &&
                null != VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData
                && !VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
            {
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockLaserEvent(inEvent.Lock));
            }

            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockTeamNoteEvent] request UI to update");
            CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiRoomScaleBtnStatusEvent(hostControlStatus));

            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockLaserEvent][Leave]");
        }
        
        /// <summary>
        /// Room 3D drawing lock message, with the same rule as laser: stored everywhere, applied
        /// only to non-hosts.
        /// </summary>
        void OnHostControlBeRequestLock3dDrawEvent(VRMeetingMultiplayerHostControlBeRequestLock3dDrawEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlBeRequestLock3dDrawEvent][Enter] lock :" + inEvent.Lock);

            // Update internal data structure
            hostControlStatus.IsRoom3dDrawingLock = inEvent.Lock;

            if (null != VRMeetingDataManager.instance.SessionData &&
                null != VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData
                && !VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
            {
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLock3dDrawingEvent(inEvent.Lock));
            }

            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockTeamNoteEvent] request UI to update");
            CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiRoomScaleBtnStatusEvent(hostControlStatus));

            Debug.Log("[HostControlDevice][OnHostControlBeRequestLock3dDrawEvent][Leave]");
        }
        
        /// <summary>
        /// Team note, snapshot and emoji locks are raised for hosts as well, unlike laser and 3D
        /// drawing.
        /// </summary>
        void OnHostControlBeRequestLockTeamNoteEvent(VRMeetingMultiplayerHostControlBeRequestLockTeamNoteEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockTeamNoteEvent][Enter] lock : " + inEvent.Lock);

            // Update internal data structure
            hostControlStatus.IsRoomTeamNoteLock = inEvent.Lock;
            
            CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockTeamNoteEvent(inEvent.Lock));

            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockTeamNoteEvent] request UI to update");
            CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiRoomScaleBtnStatusEvent(hostControlStatus));

            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockTeamNoteEvent][Leave]");
        }
        
        /// <summary>
        /// Room snapshot lock message, applied on every client.
        /// </summary>
        void OnHostControlBeRequestLockSnapshotEvent(VRMeetingMultiplayerHostControlBeRequestLockSnapshotEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockSnapshotEvent][Enter] lock : " + inEvent.Lock);

            // Update internal data structure
            hostControlStatus.IsRoomSnapshotLock = inEvent.Lock;

            CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockSnapshotEvent(inEvent.Lock));

            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockSnapshotEvent] request UI to update");
            CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiRoomScaleBtnStatusEvent(hostControlStatus));

            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockSnapshotEvent][Leave]");
        }

        /// <summary>
        /// Room emoji lock message, applied on every client.
        /// </summary>
        void OnHostControlBeRequestLockEmojiEvent(VRMeetingMultiplayerHostControlBeRequestLockEmojiEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockEmojiEvent][Enter] lock : " + inEvent.Lock);

            // Update internal data structure
            hostControlStatus.IsRoomEmojiLock = inEvent.Lock;

            CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockEmojiEvent(inEvent.Lock));

            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockEmojiEvent] request UI to update");
            CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiRoomScaleBtnStatusEvent(hostControlStatus));


            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockEmojiEvent][Leave]");
        }

        /// <summary>
        /// Only a message naming this client does anything; others' seat assignments are not
        /// cached. A non-host records the seat lock and passes the table and seat, -1 included, on
        /// unchanged.
        /// </summary>
        void OnHostControlBeRequestLockToSpecificSeatEvent(VRMeetingMultiplayerHostControlBeRequestLockToSpecificSeatEvent inEvent)
        {
            string userId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            Debug.Log("[HostControlDevice][OnHostControlBeRequestLockToSpecificSeatEvent] self user : " + userId + ", target user : " + inEvent.SlaveUserId);

            if (inEvent.SlaveUserId == userId)
            {
                // Process self lock request:
                // - Ignore it if he is host
                if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData || VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
                {
                    Debug.Log("[HostControlDevice][OnHostControlBeRequestLockToSpecificSeatEvent] Another host sent request to lock host, ignore it");
                    return;
                }

                // Always true here, because a seat unlock arrives through the plain lock-to-seat
                // message.
                isBeLockedToSeat = true;
                Debug.Log("[HostControlDevice][OnHostControlBeRequestLockToSpecificSeatEvent] User : " + userId + " tries to teleport to occuppy seat : " + inEvent.SeatIndex);
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockToSpecificSeatEvent(true,inEvent.TableIndex,inEvent.SeatIndex));
            }
        }

        /// <summary>
        /// Turns this client into a host. It updates the user and room data, republishes the player
        /// info and stores the host code from the message. It then lifts every lock in force on
        /// this client: mute, teleport, share and seat when set room-wide or personally, each
        /// broadcast and saved for this user. 3D drawing and laser are only unlocked locally.
        /// </summary>
        void OnVRMeetingMultiplayerHostControlBeAssignedCoHostEvent(VRMeetingMultiplayerHostControlBeAssignedCoHostEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnVRMeetingMultiplayerHostControlBeAssignedCoHostEvent]");

            if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData)
            {
                return;
            }

            // The user data and the player info must agree before the room data flag is set below.
            VRMeetingDataManager.instance.UsersData.SetMyIsHost(true);

            CommonComponent.PlayerInfo playerInfo = VRMeetingMultiplayerManager.instance.GetLocalPlayerInfo();
            CommonComponent.NetworkManager.instance.SetPlayerInfo(playerInfo);

            // The code is stored before the Update...State calls below, so their server writes
            // already carry it.
            VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode = inEvent.HostCode;
            Debug.Log("[HostControlDevice][OnVRMeetingMultiplayerHostControlBeAssignedCoHostEvent] assigned host code : " + VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode);

            VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost = true;

            string userId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            // Example: room mute off but isBeMuted true from a personal mute, so
            // UpdateMuteState(userId, false) runs. With both false nothing is sent for mute.
            if (hostControlStatus.IsRoomMute || isBeMuted)
            {
                UpdateMuteState(userId, false);
            }
            if (hostControlStatus.IsRoomTeleportLock || isBeLockedTeleport)
            {
                UpdateLockTeleportState(userId, false);
            }
            if (hostControlStatus.IsRoomShareLock || isBeLockedShare)
            {
                UpdateLockShareState(userId, false);
            }
            if (hostControlStatus.IsRoomForceSeat || isBeLockedToSeat)
            {
                UpdateLockSeatState(userId, false);
            }
            // 3D drawing and laser exist only as room flags, with no per-user record or message,
            // so only the local event is raised.
            if (hostControlStatus.IsRoom3dDrawingLock)
            {
                Debug.Log("[HostControlDevice][OnVRMeetingMultiplayerHostControlBeAssignedCoHostEvent] unlock 3D drawing");
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLock3dDrawingEvent(false));
            }
            if (hostControlStatus.IsRoomLaserPenLock)
            {
                Debug.Log("[HostControlDevice][OnVRMeetingMultiplayerHostControlBeAssignedCoHostEvent] unlock laser pen");
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockLaserEvent(false));
            }

            // Raised last, once every lock has been lifted.
            CommonComponent.EventBus.TriggerEvent(new HostControlBeAssignedAsHostEvent());
        }

        /// <summary>
        /// Takes host rights away. It clears the host flag, republishes the player info and closes
        /// the host menu, then re-applies the room-wide locks to this client. Personal locks from
        /// before this client became host are not restored, because the isBe... flags are not
        /// consulted here.
        /// </summary>
        void OnVRMeetingMultiplayerHostControlBeUnAssignedCoHostEvent(VRMeetingMultiplayerHostControlBeUnAssignedCoHostEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnVRMeetingMultiplayerHostControlBeUnAssignedCoHostEvent]");

            if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData)
            {
                return;
            }

            VRMeetingDataManager.instance.UsersData.SetMyIsHost(false);

            CommonComponent.PlayerInfo playerInfo = VRMeetingMultiplayerManager.instance.GetLocalPlayerInfo();
            CommonComponent.NetworkManager.instance.SetPlayerInfo(playerInfo);

            // The menu closes before any lock is re-applied.
            CommonComponent.EventBus.TriggerEvent(new HostControlRequestCloseHostControlMenuEvent());
            CommonComponent.EventBus.TriggerEvent(new HostControlBeUnAssignedHostEvent());

            string userId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            // Each UpdateXState runs while the host code and IsHost are still set, so its server
            // write still carries the code.
            if (hostControlStatus.IsRoomMute)
            {
                UpdateMuteState(userId, true);
            }
            if (hostControlStatus.IsRoomTeleportLock)
            {
                UpdateLockTeleportState(userId, true);
            }
            if (hostControlStatus.IsRoomShareLock)
            {
                UpdateLockShareState(userId, true);
            }
            // A forced seat is re-applied through UpdateLockSeatState, which sends table 0 and
            // seat -1 locally.
            if (hostControlStatus.IsRoomForceSeat)
            {
                UpdateLockSeatState(userId, true);
            }
            if (hostControlStatus.IsRoom3dDrawingLock)
            {
                Debug.Log("[HostControlDevice][OnVRMeetingMultiplayerHostControlBeAssignedCoHostEvent] lock 3D drawing");
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLock3dDrawingEvent(true));
            }
            if (hostControlStatus.IsRoomLaserPenLock)
            {
                Debug.Log("[HostControlDevice][OnVRMeetingMultiplayerHostControlBeAssignedCoHostEvent] lock laser pen");
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockLaserEvent(true));
            }

            // Need to be put at the end for unlock/lock 3D drawing to clear data on server if lock is activated by self
            // Current design...HC drawing lock, only update data on server while changing room scale lock data...
            VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode = string.Empty;
            VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost = false;

        }

        /// <summary>
        /// Applies a mute change with this client as both host and target. It caches it as the own
        /// state, broadcasts it, raises the local mute and mic events and saves the row. Only the
        /// co-host handlers call it, always with this client's id.
        /// </summary>
        void UpdateMuteState(string userId, bool isLock)
        {
            Debug.Log("[HostControlDevice][UpdateMuteState] isLock:" + isLock);
            isBeMuted = isLock;
            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            // The message names this client's own id, so its own copy of the per-user cache is not
            // touched by it.
            multiplayerMgr.SendHostControlMuteSingleUserMessage(userId, isLock);
            CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToMuteEvent(isLock));

            if (isLock)
            {
                CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.LocalMic.LocalMicMuteEvent(32));
            }
            else
            {
                CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.LocalMic.LocalMicUnmuteEvent(32));
            }

            // Update to server
            string[] userIdAry = new string[] { userId };
            SetHostControlIndividualUserMuteRequest(userIdAry, isLock, OnSetHostControlIndividualUserMuteRequestComplete, OnSetHostControlIndividualUserMuteRequestError);
        }

        /// <summary>
        /// Same steps as UpdateMuteState for the teleport lock, without mic events.
        /// </summary>
        void UpdateLockTeleportState(string userId, bool isLock)
        {
            Debug.Log("[HostControlDevice][UpdateLockTeleportState] isLock:" + isLock);
            isBeLockedTeleport = isLock;
            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            multiplayerMgr.SendHostControlLockTeleportSingleUserMessage(userId, isLock);
            CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockTeleportEvent(isLock, ""));

            // Update to server
            string[] userIdAry = new string[] { userId };
            SetHostControlIndividualUserLockTeleportRequest(userIdAry, isLock, OnSetHostControlIndividualUserLockTeleportRequestComplete, OnSetHostControlIndividualUserLockTeleportRequestError);
        }

        /// <summary>
        /// Same steps as UpdateMuteState for the share lock.
        /// </summary>
        void UpdateLockShareState(string userId, bool isLock)
        {
            Debug.Log("[HostControlDevice][UpdateLockShareState] isLock:" + isLock);
            isBeLockedShare = isLock;
            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            multiplayerMgr.SendHostControlLockShareSingleUserMessage(userId, isLock);
            CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockShareEvent(isLock));

            // Update to server
            string[] userIdAry = new string[] { userId };
            SetHostControlIndividualUserLockShareRequest(userIdAry, isLock, OnSetHostControlIndividualUserLockShareRequestComplete, OnSetHostControlIndividualUserLockShareRequestError);
        }
        
        /// <summary>
        /// The broadcast always uses the plain lock-to-seat message. Locally, a lock raises the
        /// specific-seat event with table 0 and seat -1, the way a received individual lock is
        /// applied.
        /// </summary>
        void UpdateLockSeatState(string userId, bool isLock)
        {
            Debug.Log("[HostControlDevice][UpdateLockSeatState] isLock:" + isLock);
            isBeLockedToSeat = isLock;
            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;

            multiplayerMgr.SendHostControlLockToSeatSingleUserMessage(userId, isLock);

            // An unlock uses the plain event, as on every other seat-unlock path.
            if (isLock)
            {
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockToSpecificSeatEvent(isLock,0,-1));
            }
            else
            {
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockToSeatEvent(isLock));
            }
            

            // Update to server
            string[] userIdAry = new string[] { userId };
            SetHostControlIndividualUserLockToSeatRequest(userIdAry, isLock, OnSetHostControlIndividualUserLockToSeatRequestComplete, OnSetHostControlIndividualUserLockToSeatRequestError);
        }
        #endregion

        #region UI Comunication
        /// <summary>
        /// Fetches the room flags again for the UI. Its reply handler only refreshes the UI and
        /// raises no lock events.
        /// </summary>
        void OnHostControlUiRequestStatusDataEvent(HostControlUiRequestStatusDataEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlUiRequestStatusDataEvent][Enter]");
            GetHostControlStatusData(OnGetHostControlStatusDataForUiComplete, OnGetHostControlStatusDataForUiError);
            Debug.Log("[HostControlDevice][OnHostControlUiRequestStatusDataEvent][Leave]");
        }

        /// <summary>
        /// Unlike OnGetHostControlStatusDataComplete, no old flags are compared here, so a changed
        /// flag reaches the UI but not the lock listeners.
        /// </summary>
        void OnGetHostControlStatusDataForUiComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnGetHostControlStatusDataForUiComplete][Enter]");
            ParseRoomScaleServerReturnData(inStr);
            if (hostControlStatus == null)
            { // this is host...so if data in server is null => create one
                hostControlStatus = new HostControlStatusData();
            }
            CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiRoomScaleBtnStatusEvent(hostControlStatus));
        }

        void OnGetHostControlStatusDataForUiError(string inStr)
        {
            Debug.Log("[HostControlDevice][OnGetHostControlStatusDataForUiError] err : " + inStr);
        }

        /// <summary>
        /// Sharing counts as locked if this client is locked personally or the room is. A missing
        /// status counts as an unlocked room.
        /// </summary>
        void OnHostControlUiRequestShareStatusEvent(HostControlUiRequestShareStatusEvent inEvent)
        {
            bool isLocked = isBeLockedShare || (null != hostControlStatus && hostControlStatus.IsRoomShareLock);
            Debug.Log("[HostControlDevice][OnHostControlUiRequestShareStatusEvent] locked : " + isLocked);
            CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiShareStatusEvent(isLocked));
        }

        /// <summary>
        /// Hands the UI the ids of players who joined since the last request, most recent last,
        /// then empties the list. With nothing new no event is sent.
        /// </summary>
        void OnHostControlUiRequestNewJoinRoomUserDataEvent(HostControlUiRequestNewJoinRoomUserDataEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlUiRequestNewJoinRoomUserDataEvent]");
            
            if (null != joinRoomUserIds && joinRoomUserIds.Count > 0)
            {
                Debug.Log("[HostControlDevice][OnHostControlUiRequestNewJoinRoomUserDataEvent] new joined user count : " + joinRoomUserIds.Count);
                CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiUserListOrderEvent(joinRoomUserIds));
                joinRoomUserIds.Clear();
            }
        }

        /// <summary>
        /// Same rule as the host panel's share status, answered to the content window instead.
        /// </summary>
        void OnPDSContentWindowUiRequestShareStatusEvent(PDSContentWindowUiRequestShareStatusEvent inEvent)
        {
            bool isLocked = isBeLockedShare || (null != hostControlStatus && hostControlStatus.IsRoomShareLock);
            Debug.Log("[HostControlDevice][OnPDSContentWindowUiRequestShareStatusEvent] locked : " + isLocked);
            CommonComponent.EventBus.TriggerEvent(new PDSContentWindowUiUpdateShareStatusEvent(isLocked));
        }

        /// <summary>
        /// Sends the whole per-user cache to the UI on request.
        /// </summary>
        void OnHostControlRetrieveIndUserDataEvent(HostControlRetrieveIndUserDataEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlRetrieveIndUserDataEvent]");
            CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiIndUserEvent(individualUserDatas));
        }
        #endregion

        #region Server GET SET CLEAR

        /// <summary>
        /// Reads the room flags. Only file room data is needed, for the token, and no host code is
        /// sent, so non-hosts can read too. Without session data it returns without calling either
        /// callback.
        /// </summary>
        void GetHostControlStatusData(CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            Debug.Log("[HostControlDevice][GetHostControlStatusData][Enter]");

            if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentFileRoomData)
            {
                return;
            }

            VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();

            GetHostControlInputModel getHostControlInputModel = new GetHostControlInputModel();
            getHostControlInputModel.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            getHostControlInputModel.version = Version.GetFullVersion();
            webServiceHelper.GetHostControlDataRequest(getHostControlInputModel, inCb, inErrCb);

            Debug.Log("[HostControlDevice][GetHostControlStatusData][Leave]");
        }

        /// <summary>
        /// Applies room flags from the server by difference. The old values are copied first, the
        /// reply is parsed into hostControlStatus, and a lock event is raised only for a flag whose
        /// value changed. Example: the share lock was false and the server now says true, so a
        /// non-host raises HostControlBeRequestedToLockShareEvent(true) and nothing else. It is
        /// also called with "null" on a room clear, which resets every flag to false and raises an
        /// unlock for each flag that was on.
        /// </summary>
        void OnGetHostControlStatusDataComplete(string inStr)
        {
            // Remark
            // - can't use current data in thid scope, because if request failed...internal data will not be updated
            // - Thus, use a temporary variable to save current data
            bool IsRoom3dDrawingLock = (null == hostControlStatus) ? false : hostControlStatus.IsRoom3dDrawingLock;
            // A null status is read as all false, so after OnDisable any flag on at the server
            // reads as changed.
            bool IsRoomLaserPenLock = (null == hostControlStatus) ? false : hostControlStatus.IsRoomLaserPenLock;
            bool IsRoomTeamNoteLock = (null == hostControlStatus) ? false : hostControlStatus.IsRoomTeamNoteLock;
            bool IsRoomSnapshotLock = (null == hostControlStatus) ? false : hostControlStatus.IsRoomSnapshotLock;
            bool IsRoomEmojiLock = (null == hostControlStatus) ? false : hostControlStatus.IsRoomEmojiLock;
            bool IsRoomMute = (null == hostControlStatus) ? false : hostControlStatus.IsRoomMute;
            bool IsRoomTeleportLock = (null == hostControlStatus) ? false : hostControlStatus.IsRoomTeleportLock;
            bool IsRoomShareLock = (null == hostControlStatus) ? false : hostControlStatus.IsRoomShareLock;
            bool IsRoomForceSeat = (null == hostControlStatus) ? false : hostControlStatus.IsRoomForceSeat;

            // An empty reply, or one whose hostControlData is empty, leaves the status as it was,
            // so no flag differs and no event fires.
            ParseRoomScaleServerReturnData(inStr);
            // Only the "null" reply clears the object. The fresh all-false object that replaces it
            // is what makes cleared flags read as changed.
            if (hostControlStatus == null)
            { // this is host...so if data in server is null => create one
                hostControlStatus = new HostControlStatusData();
            }
            Debug.Log("[HostControlDevice][OnGetHostControlStatusDataComplete] hostControlStatus : " + hostControlStatus);

            #region Only check non-host data...because we have made these operation, no need to check again
            // 1 - non-host making operation trigger server operation to update status
            //   - server response below code updating status will be trigger
            // 2 - HC make operation, server response [below code updating status] trigger follwing status, the flow is as following...
            //   - non host user enter room...=> This is first time to load status from server => no action will be taken
            //   - HC make operation => all non host user check again for whatever reason (trigger event)
            if (null != VRMeetingDataManager.instance.SessionData &&
                null != VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData
                && !VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
            {
                // 3D drawing and laser follow the rule of their lock messages: hosts are never
                // locked, so these events go to non-hosts only.
                if (IsRoom3dDrawingLock != hostControlStatus.IsRoom3dDrawingLock)
                {
                    Debug.Log("[HostControlDevice][OnGetHostControlStatusDataComplete] Trigger event: HostControlBeRequestedToLock3dDrawingEvent lock:" + hostControlStatus.IsRoom3dDrawingLock);
                    CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLock3dDrawingEvent(hostControlStatus.IsRoom3dDrawingLock));
                }

                if (IsRoomLaserPenLock != hostControlStatus.IsRoomLaserPenLock)
                {
                    Debug.Log("[HostControlDevice][OnGetHostControlStatusDataComplete] Trigger event: HostControlBeRequestedToLockLaserEvent lock:" + hostControlStatus.IsRoomLaserPenLock);
                    CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockLaserEvent(hostControlStatus.IsRoomLaserPenLock));
                }
            }

            // Team note, snapshot and emoji changes are raised for hosts as well.
            if (IsRoomTeamNoteLock != hostControlStatus.IsRoomTeamNoteLock)
            {
                Debug.Log("[HostControlDevice][OnGetHostControlStatusDataComplete] Trigger event: HostControlBeRequestedToLockTeamNoteEvent lock:" + hostControlStatus.IsRoomTeamNoteLock);
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockTeamNoteEvent(hostControlStatus.IsRoomTeamNoteLock));
            }

            if (IsRoomSnapshotLock != hostControlStatus.IsRoomSnapshotLock)
            {
                Debug.Log("[HostControlDevice][OnGetHostControlStatusDataComplete] Trigger event: HostControlBeRequestedToLockSnapshotEvent lock:" + hostControlStatus.IsRoomSnapshotLock);
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockSnapshotEvent(hostControlStatus.IsRoomSnapshotLock));
            }

            if (IsRoomEmojiLock != hostControlStatus.IsRoomEmojiLock)
            {
                Debug.Log("[HostControlDevice][OnGetHostControlStatusDataComplete] Trigger event: HostControlBeRequestedToLockEmojiEvent lock:" + hostControlStatus.IsRoomEmojiLock);
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockEmojiEvent(hostControlStatus.IsRoomEmojiLock));
            }

            if (null != VRMeetingDataManager.instance.SessionData &&
                null != VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData
                && !VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
            {
                // Mute, teleport, share and seat apply to non-hosts only, and mute also drives the
                // mic.
                if (IsRoomMute != hostControlStatus.IsRoomMute)
                {
                    Debug.Log("[HostControlDevice][OnGetHostControlStatusDataComplete] Trigger event: HostControlBeRequestedToMuteEvent lock:" + hostControlStatus.IsRoomMute);
                    CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToMuteEvent(hostControlStatus.IsRoomMute));

                    // NOTIFY SELF USER TO HAVE FORCED ACTION ACCORDING TO THE MUTE STATE
                    // Mute 2 Mic for Reflector
                    if (hostControlStatus.IsRoomMute)
                    {
                        Debug.Log("[HostControlDevice][OnGetHostControlStatusDataComplete] Trigger event: LocalMicMuteEvent");
                        CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.LocalMic.LocalMicMuteEvent(32));
                    }
                    else
                    {
                        Debug.Log("[HostControlDevice][OnGetHostControlStatusDataComplete] Trigger event: LocalMicUnmuteEvent");
                        CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.LocalMic.LocalMicUnmuteEvent(32));
                    }
                }

                if (IsRoomTeleportLock != hostControlStatus.IsRoomTeleportLock)
                {
                    Debug.Log("[HostControlDevice][OnGetHostControlStatusDataComplete] Trigger event: HostControlBeRequestedToLockTeleportEvent lock:" + hostControlStatus.IsRoomTeleportLock);
                    CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockTeleportEvent(hostControlStatus.IsRoomTeleportLock, ""));
                }

                if (IsRoomShareLock != hostControlStatus.IsRoomShareLock)
                {
                    Debug.Log("[HostControlDevice][OnGetHostControlStatusDataComplete] Trigger event: HostControlBeRequestedToLockShareEvent lock:" + hostControlStatus.IsRoomShareLock);
                    CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockShareEvent(hostControlStatus.IsRoomShareLock));
                }

                if (IsRoomForceSeat != hostControlStatus.IsRoomForceSeat)
                {
                    // Turning the seat lock on uses the specific-seat event with table 0 and seat
                    // -1; turning it off uses the plain event.
                    if (hostControlStatus.IsRoomForceSeat)
                    {
                        Debug.Log("[HostControlDevice][OnGetHostControlStatusDataComplete] Trigger event: HostControlBeRequestedToLockToSpecificSeatEvent lock:" + hostControlStatus.IsRoomForceSeat);
                        CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockToSpecificSeatEvent(true,0, -1));
                    }
                    else
                    {
                        Debug.Log("[HostControlDevice][OnGetHostControlStatusDataComplete] Trigger event: HostControlBeRequestedToLockToSeatEvent lock:" + hostControlStatus.IsRoomForceSeat);
                        CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockToSeatEvent(false));
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// A failed read changes nothing and raises no events.
        /// </summary>
        void OnGetHostControlStatusDataError(string inErr)
        {
            Debug.LogError("[HostControlDevice][OnGetHostControlStatusDataError] inErr : " + inErr);
        }

        /// <summary>
        /// Saves the whole room-flags object as JSON text in the data field, with this client's
        /// host code and the file room token. It needs meeting room and file room data. Without
        /// them it returns and neither callback runs, so an indicator shown by the caller stays.
        /// </summary>
        void SetHostControlStatusData(HostControlStatusData inData, CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            Debug.Log("[HostControlDevice][SetHostControlStatusData][Enter]");

            if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData || null == VRMeetingDataManager.instance.SessionData.CurrentFileRoomData)
            {
                return;
            }

            VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();

            SetHostControlInputModel setHostControlInputModel = new SetHostControlInputModel();
            setHostControlInputModel.hostCode = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode;
            setHostControlInputModel.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            setHostControlInputModel.version = Version.GetFullVersion();
            // ParseRoomScaleServerReturnData reads this text back from the hostControlData field
            // of a fetch reply.
            setHostControlInputModel.data = JsonUtility.ToJson(inData);
            webServiceHelper.SetHostControlDataRequest(setHostControlInputModel, inCb, inErrCb);

            Debug.Log("[HostControlDevice][SetHostControlStatusData][Leave]");
        }

        /// <summary>
        /// Runs once the five-tool save succeeds. It broadcasts each tool flag to the room, then
        /// applies them locally: laser and 3D drawing for non-hosts only, the other three for
        /// everyone. Last it hides the three indicators shown by
        /// OnHostControlUiTriggerLockRoomAllEvent.
        /// </summary>
        void OnSetHostControlStatusDataAllComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnSetHostControlStatusDataAllComplete] inStr : " + inStr);

            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            multiplayerMgr.SendHostControlLock3dDrawRoomMessage(hostControlStatus.IsRoom3dDrawingLock);
            multiplayerMgr.SendHostControlLockLaserRoomMessage(hostControlStatus.IsRoomLaserPenLock);
            multiplayerMgr.SendHostControlLockTeamNoteRoomMessage(hostControlStatus.IsRoomTeamNoteLock);
            multiplayerMgr.SendHostControlLockSnapshotRoomMessage(hostControlStatus.IsRoomSnapshotLock);
            multiplayerMgr.SendHostControlLockEmojiRoomMessage(hostControlStatus.IsRoomEmojiLock); 

            // A host that triggered this is never laser- or drawing-locked itself.
            if (null != VRMeetingDataManager.instance.SessionData &&
            null != VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData
            && !VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
            {
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLock3dDrawingEvent(hostControlStatus.IsRoom3dDrawingLock));
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockLaserEvent(hostControlStatus.IsRoomLaserPenLock));
            }

            // These three apply to the host too, so the host's own tools follow the lock it set.
            CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockTeamNoteEvent(hostControlStatus.IsRoomTeamNoteLock));
            CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockSnapshotEvent(hostControlStatus.IsRoomSnapshotLock));
            CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockEmojiEvent(hostControlStatus.IsRoomEmojiLock)); 

            // One hide per indicator raised in OnHostControlUiTriggerLockRoomAllEvent.
            CommonComponent.EventBus.TriggerEvent(new HostControlRequestUiShowLoadingEvent(false, HostControlCommand.LockTeamNote));
            CommonComponent.EventBus.TriggerEvent(new HostControlRequestUiShowLoadingEvent(false, HostControlCommand.LockEmoji));
            CommonComponent.EventBus.TriggerEvent(new HostControlRequestUiShowLoadingEvent(false, HostControlCommand.LockCamera));
        }

        /// <summary>
        /// Broadcasts and applies the 3D drawing lock after its save; the host itself is not
        /// locked.
        /// </summary>
        void OnSetHostControlStatusData3dDrawComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnSetHostControlStatusData3dDrawComplete] inStr : " + inStr);

            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            multiplayerMgr.SendHostControlLock3dDrawRoomMessage(hostControlStatus.IsRoom3dDrawingLock);

            if (null != VRMeetingDataManager.instance.SessionData &&
            null != VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData
            && !VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
            {
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLock3dDrawingEvent(hostControlStatus.IsRoom3dDrawingLock));
            }
        }

        /// <summary>
        /// Broadcasts and applies the snapshot lock, for hosts too, then hides its indicator.
        /// </summary>
        void OnSetHostControlStatusDataSnapshotComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnSetHostControlStatusDataSnapshotComplete] inStr : " + inStr);
            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            multiplayerMgr.SendHostControlLockSnapshotRoomMessage(hostControlStatus.IsRoomSnapshotLock);

            CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockSnapshotEvent(hostControlStatus.IsRoomSnapshotLock));
            CommonComponent.EventBus.TriggerEvent(new HostControlRequestUiShowLoadingEvent(false, HostControlCommand.LockCamera));
        }
        
        /// <summary>
        /// Broadcasts and applies the laser lock after its save, for non-hosts only.
        /// </summary>
        void OnSetHostControlStatusDataLaserComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnSetHostControlStatusDataLaserComplete] inStr : " + inStr);

            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            multiplayerMgr.SendHostControlLockLaserRoomMessage(hostControlStatus.IsRoomLaserPenLock);

            if (null != VRMeetingDataManager.instance.SessionData &&
            null != VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData
            && !VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
            {
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockLaserEvent(hostControlStatus.IsRoomLaserPenLock));
            }
        }

        /// <summary>
        /// Broadcasts and applies the team note lock, for hosts too, then hides its indicator.
        /// </summary>
        void OnSetHostControlStatusDataTeamNoteComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnSetHostControlStatusDataTeamNoteComplete] inStr : " + inStr);

            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            multiplayerMgr.SendHostControlLockTeamNoteRoomMessage(hostControlStatus.IsRoomTeamNoteLock);

            CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockTeamNoteEvent(hostControlStatus.IsRoomTeamNoteLock));
            CommonComponent.EventBus.TriggerEvent(new HostControlRequestUiShowLoadingEvent(false, HostControlCommand.LockTeamNote));
        }

        /// <summary>
        /// Broadcasts and applies the emoji lock, for hosts too, then hides its indicator.
        /// </summary>
        void OnSetHostControlStatusDataEmojiComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnSetHostControlStatusDataEmojiComplete] inStr : " + inStr);

            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            multiplayerMgr.SendHostControlLockEmojiRoomMessage(hostControlStatus.IsRoomEmojiLock);

            CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockEmojiEvent(hostControlStatus.IsRoomEmojiLock));
            CommonComponent.EventBus.TriggerEvent(new HostControlRequestUiShowLoadingEvent(false, HostControlCommand.LockEmoji));
        }

        /// <summary>
        /// Room mute, teleport and share were broadcast before the save, so their callbacks only
        /// log.
        /// </summary>
        void OnSetHostControlStatusDataRoomMuteComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnSetHostControlStatusDataRoomMuteComplete] inStr : " + inStr);
        }

        void OnSetHostControlStatusDataRoomTeleportComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnSetHostControlStatusDataRoomTeleportComplete] inStr : " + inStr);
        }

        void OnSetHostControlStatusDataRoomShareComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnSetHostControlStatusDataRoomShareComplete] inStr : " + inStr);
        }

        /// <summary>
        /// Hides the indicator shown by OnHostControlUiTriggerLockToSeatAllUsersEvent, for both
        /// lock and unlock.
        /// </summary>
        void OnSetHostControlStatusDataRoomForceSeatComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnSetHostControlStatusDataRoomForceSeatComplete] inStr : " + inStr);
            CommonComponent.EventBus.TriggerEvent(new HostControlRequestUiShowLoadingEvent(false, HostControlCommand.LockToSeat));
        }

        /// <summary>
        /// A failed save is only logged. No room message or indicator hide follows, and the local
        /// flags keep the unsaved values.
        /// </summary>
        void OnSetHostControlStatusDataError(string inErr)
        {
            Debug.LogError("[HostControlDevice][OnSetHostControlStatusDataError] inErr : " + inErr);
        }

        void ClearHostControlStatusData(CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
        }

        /// <summary>
        /// Parses a fetch reply in two steps: the outer JSON into HostControlServerData, then its
        /// hostControlData string into HostControlStatusData. The literal "null" reply sets
        /// hostControlStatus to null. Empty replies, a null wrapper, an empty inner string or a
        /// null inner object all keep the current status and only log.
        /// </summary>
        void ParseRoomScaleServerReturnData(string inStr)
        {
            if (string.IsNullOrEmpty(inStr) == false)
            {
                if ("null" == inStr)
                {
                    hostControlStatus = null;
                    Debug.LogWarning("[HostControlDevice][OnGetHostControlStatusDataComplete] No host control status data in server");
                    return;
                }

                // The wrapper's fields come from the server reply, and the flags live inside it as
                // a string.
                HostControlServerData serverData = JsonUtility.FromJson<HostControlServerData>(inStr);
                if (null != serverData)
                { // convert host control data into class structure
                    if (string.IsNullOrEmpty(serverData.hostControlData) == false)
                    {
                        // The inner value is itself JSON text, hence the second FromJson.
                        HostControlStatusData rsStatusData = JsonUtility.FromJson<HostControlStatusData>(serverData.hostControlData);
                        if (null != rsStatusData)
                        {
                            hostControlStatus = rsStatusData;
                        }
                        else
                        {
                            Debug.LogWarning("[HostControlDevice][OnGetHostControlStatusDataComplete] no host control data in server");
                        }
                    }
                }
                else
                {
                    Debug.LogWarning("[HostControlDevice][OnGetHostControlStatusDataComplete] no host control data in server");
                }
            }
            else
            {
                Debug.LogWarning("[HostControlDevice][OnGetHostControlStatusDataComplete] no host control data in server");
            }
        }

        /// <summary>
        /// Writes one lock flag for a list of users in a single request. It needs meeting room and
        /// file room data, since the host code comes from the meeting room data, and without them
        /// nothing is sent. The id array is passed as given, null or empty included.
        /// </summary>
        void SetHostControlIndividualUserMuteRequest(string[] inUserId, bool inMute, CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            Debug.Log("[HostControlDevice][SetHostControlIndividualUserMuteRequest][Enter] inMute : " + inMute);

            if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData || null == VRMeetingDataManager.instance.SessionData.CurrentFileRoomData)
            {
                return;
            }

            // A null array is only skipped for logging; it still goes into the request.
            if (null != inUserId)
            {
                for (int i = 0; i < inUserId.Length; i++)
                {
                    Debug.Log("[HostControlDevice][SetHostControlIndividualUserMuteRequest] user : " + inUserId[i]);
                }
            }

            VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();

            SetHostControlIndividualInputModel setHostControlIndividualInputModel = new SetHostControlIndividualInputModel();
            // slaveUserIds is the user list the flag applies to; isLock carries the mute value.
            setHostControlIndividualInputModel.slaveUserIds = inUserId;
            setHostControlIndividualInputModel.hostCode = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode;
            setHostControlIndividualInputModel.isLock = inMute;
            setHostControlIndividualInputModel.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            setHostControlIndividualInputModel.version = Version.GetFullVersion();
            webServiceHelper.SetHostControlIndividualUserMute(setHostControlIndividualInputModel, inCb, inErrCb);

            Debug.Log("[HostControlDevice][SetHostControlIndividualUserMuteRequest][Leave]");
        }

        void OnSetHostControlIndividualUserMuteRequestComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnSetHostControlIndividualUserMuteRequestComplete] inStr : " + inStr);
        }

        void OnSetHostControlIndividualUserMuteRequestError(string inStr)
        {
            Debug.LogError("[HostControlDevice][OnSetHostControlIndividualUserMuteRequestError] inStr : " + inStr);
        }

        /// <summary>
        /// Same request model and checks as the mute write; only the web call differs.
        /// </summary>
        void SetHostControlIndividualUserLockTeleportRequest(string[] inUserId, bool inLockTeleport, CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            Debug.Log("[HostControlDevice][SetHostControlIndividualUserLockTeleportRequest][Enter] inLockTeleport : " + inLockTeleport);

            if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData || null == VRMeetingDataManager.instance.SessionData.CurrentFileRoomData)
            {
                return;
            }

            if (null != inUserId)
            {
                for (int i = 0; i < inUserId.Length; i++)
                {
                    Debug.Log("[HostControlDevice][SetHostControlIndividualUserLockTeleportRequest] user : " + inUserId[i]);
                }
            }

            VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();

            SetHostControlIndividualInputModel setHostControlIndividualInputModel = new SetHostControlIndividualInputModel();
            setHostControlIndividualInputModel.slaveUserIds = inUserId;
            setHostControlIndividualInputModel.hostCode = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode;
            setHostControlIndividualInputModel.isLock = inLockTeleport;
            setHostControlIndividualInputModel.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            setHostControlIndividualInputModel.version = Version.GetFullVersion();
            webServiceHelper.SetHostControlIndividualUserLockTeleport(setHostControlIndividualInputModel, inCb, inErrCb);

            Debug.Log("[HostControlDevice][SetHostControlIndividualUserLockTeleportRequest][Leave]");
        }

        void OnSetHostControlIndividualUserLockTeleportRequestComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnSetHostControlIndividualUserLockTeleportRequestComplete] inStr : " + inStr);
        }

        void OnSetHostControlIndividualUserLockTeleportRequestError(string inStr)
        {
            Debug.LogError("[HostControlDevice][OnSetHostControlIndividualUserLockTeleportRequestError] : " + inStr);
        }

        /// <summary>
        /// Same request model and checks as the mute write, for the share lock.
        /// </summary>
        void SetHostControlIndividualUserLockShareRequest(string[] inUserId, bool inLockShare, CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            Debug.Log("[HostControlDevice][SetHostControlIndividualUserLockShareRequest][Enter] inLockShare : " + inLockShare);

            if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData || null == VRMeetingDataManager.instance.SessionData.CurrentFileRoomData)
            {
                return;
            }

            if (null != inUserId)
            {
                for (int i = 0; i < inUserId.Length; i++)
                {
                    Debug.Log("[HostControlDevice][SetHostControlIndividualUserLockShareRequest] user : " + inUserId[i]);
                }
            }

            VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();

            SetHostControlIndividualInputModel setHostControlIndividualInputModel = new SetHostControlIndividualInputModel();
            setHostControlIndividualInputModel.slaveUserIds = inUserId;
            setHostControlIndividualInputModel.hostCode = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode;
            setHostControlIndividualInputModel.isLock = inLockShare;
            setHostControlIndividualInputModel.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            setHostControlIndividualInputModel.version = Version.GetFullVersion();
            webServiceHelper.SetHostControlIndividualUserLockShare(setHostControlIndividualInputModel, inCb, inErrCb);

            Debug.Log("[HostControlDevice][SetHostControlIndividualUserLockShareRequest][Leave]");
        }

        void OnSetHostControlIndividualUserLockShareRequestComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][SetHostControlIndividualUserLockShareRequest] inStr : " + inStr);
        }

        void OnSetHostControlIndividualUserLockShareRequestError(string inStr)
        {
            Debug.LogError("[HostControlDevice][OnSetHostControlIndividualUserLockShareRequestError] inStr : " + inStr);
        }

        /// <summary>
        /// Same request model and checks as the mute write, for the seat lock. No seat index is
        /// sent.
        /// </summary>
        void SetHostControlIndividualUserLockToSeatRequest(string[] inUserId, bool inLockToSeat, CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            Debug.Log("[HostControlDevice][SetHostControlIndividualUserLockToSeatRequest][Enter] inLockToSeat : " + inLockToSeat);

            if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData || null == VRMeetingDataManager.instance.SessionData.CurrentFileRoomData)
            {
                return;
            }

            if (null != inUserId)
            {
                for (int i = 0; i < inUserId.Length; i++)
                {
                    Debug.Log("[HostControlDevice][SetHostControlIndividualUserLockToSeatRequest] user : " + inUserId[i]);
                }
            }

            VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();

            SetHostControlIndividualInputModel setHostControlIndividualInputModel = new SetHostControlIndividualInputModel();
            setHostControlIndividualInputModel.slaveUserIds = inUserId;
            setHostControlIndividualInputModel.hostCode = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode;
            setHostControlIndividualInputModel.isLock = inLockToSeat;
            setHostControlIndividualInputModel.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            setHostControlIndividualInputModel.version = Version.GetFullVersion();
            webServiceHelper.SetHostControlIndividualUserLockToSeat(setHostControlIndividualInputModel, inCb, inErrCb);

            Debug.Log("[HostControlDevice][SetHostControlIndividualUserLockToSeatRequest][Leave]");
        }

        void OnSetHostControlIndividualUserLockToSeatRequestComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnSetHostControlIndividualUserLockToSeatRequestComplete] inStr : " + inStr);
        }

        void OnSetHostControlIndividualUserLockToSeatRequestError(string inStr)
        {
            Debug.LogError("[HostControlDevice][OnSetHostControlIndividualUserLockToSeatRequestError] inStr : " + inStr);
        }

        /// <summary>
        /// Reads per-user locks with the file room token only and no host code, so any client can
        /// ask. The ids are passed as slaveUserIds, and every caller in this class passes an empty
        /// array.
        /// </summary>
        void GetHostControlIndividualUserLockStatusRequest(string[] inUserId, CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            Debug.Log("[HostControlDevice][GetHostControlIndividualUserLockStatusRequest][Enter]");

            if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentFileRoomData)
            {
                return;
            }

            if (null != inUserId)
            {
                for (int i = 0; i < inUserId.Length; i++)
                {
                    Debug.Log("[HostControlDevice][GetHostControlIndividualUserLockStatusRequest] user : " + inUserId[i]);
                }
            }

            VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();

            GetHostControleIndividualInputModel getHostControleIndividualInputModel = new GetHostControleIndividualInputModel();
            getHostControleIndividualInputModel.slaveUserIds = inUserId;
            getHostControleIndividualInputModel.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            getHostControleIndividualInputModel.version = Version.GetFullVersion();
            webServiceHelper.GetHostControlIndividualUserLockStatus(getHostControleIndividualInputModel, inCb, inErrCb);

            Debug.Log("[HostControlDevice][GetHostControlIndividualUserLockStatusRequest][Leave]");
        }

        /// <summary>
        /// Merges the server's per-user list into the cache and syncs this client's own locks.
        /// Users in the list get all four flags overwritten, with entries created as needed. Cached
        /// users missing from a non-empty list are left as they were, while an empty list resets
        /// every cached user to unlocked.
        /// </summary>
        void OnGetHostControlIndividualUserLockStatusRequestComplete(string inStr)
        {
            Debug.Log("[HostControlDevice][OnGetHostControlIndividualUserLockStatusRequestComplete][Enter]");

            string selfId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            Debug.Log("[HostControlDevice][OnGetHostControlIndividualUserLockStatusRequestComplete] self id : " + selfId);

            // A null parse skips the whole merge and sync, so every cache keeps its values.
            HostControlAllIndUserStatusData returnDataFromServer = JsonUtility.FromJson<HostControlAllIndUserStatusData>(inStr);
            if (null != returnDataFromServer)
            {
                // The reply must carry usersStatus, empty or not; its length chooses between
                // overwrite and reset below.
                int statusCount = returnDataFromServer.usersStatus.Length;
                if (statusCount > 0)
                {
                    for (int i = 0; i < statusCount; i++)
                    {
                        Debug.Log("[HostControlDevice][OnGetHostControlIndividualUserLockStatusRequestComplete] server return, user : " + returnDataFromServer.usersStatus[i]);
                    }

                    for (int i = 0; i < statusCount; i++)
                    {
                        string userId = returnDataFromServer.usersStatus[i].userId;
                        HostControlIndividualUserData individualUserData = null;

                        if (individualUserDatas.ContainsKey(userId))
                        {
                            individualUserData = individualUserDatas[userId];
                        }
                        else
                        {
                            individualUserData = new HostControlIndividualUserData();
                            individualUserDatas.Add(userId, individualUserData);
                        }

                        // Server values replace all four flags, including ones a host changed
                        // locally since its last write.
                        individualUserData.IsMute = returnDataFromServer.usersStatus[i].mute;
                        individualUserData.IsLockTeleport = returnDataFromServer.usersStatus[i].lockTeleport;
                        individualUserData.IsLockShare = returnDataFromServer.usersStatus[i].lockShare;
                        individualUserData.IsLockToSeat = returnDataFromServer.usersStatus[i].lockToSeat;
                    }
                }
                else
                {
                    // Setup all user data as false
                    foreach (KeyValuePair<string, HostControlIndividualUserData> kvp in individualUserDatas)
                    {
                        // Existing entries are cleared in place; no entry is created or removed
                        // here.
                        HostControlIndividualUserData value = kvp.Value;
                        value.IsMute = false;
                        value.IsLockTeleport = false;
                        value.IsLockShare = false;
                        value.IsLockToSeat = false;
                    }
                }
                PrintIndividualUserStatus();

                // Update self user state
                if (returnDataFromServer.HasUserId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id))
                {
                    // When this client is listed, each of its four flags is compared with the
                    // isBe... value and an event is raised only on a change, so repeated fetches
                    // do not re-trigger locks. Hosts skip this entirely.
                    Debug.Log("[HostControlDevice][OnGetHostControlIndividualUserLockStatusRequestComplete] self ID : " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + " is in server return data");
                    HostControlIndividualUserStatusData userIndividualStatus = returnDataFromServer.GetStatusDataByUserId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
                    if (null != userIndividualStatus)
                    {
                        if (null != VRMeetingDataManager.instance.SessionData &&
                            null != VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData &&
                            !VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
                        {
                            Debug.Log("[HostControlDevice][OnGetHostControlIndividualUserLockStatusRequestComplete] Update self status");

                            // On mute
                            bool serverMute = userIndividualStatus.mute;
                            // Example: isBeMuted is false and the server says mute true, so the
                            // flag becomes true and the mute event and mic mute are raised. A
                            // second identical reply changes nothing.
                            if (isBeMuted != serverMute)
                            {
                                isBeMuted = serverMute;
                                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToMuteEvent(serverMute));

                                // NOTIFY SELF USER TO HAVE FORCED ACTION ACCORDING TO THE MUTE STATE
                                // Mute 2 Mic for Reflector
                                if (serverMute)
                                {
                                    CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.LocalMic.LocalMicMuteEvent(32));
                                }
                                else
                                {
                                    CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.LocalMic.LocalMicUnmuteEvent(32));
                                }
                            }

                            // Lock teleport
                            bool serverLockTeleport = userIndividualStatus.lockTeleport;
                            // Teleport, share and seat follow the same compare-then-raise pattern,
                            // without mic events.
                            if (isBeLockedTeleport != serverLockTeleport)
                            {
                                isBeLockedTeleport = serverLockTeleport;
                                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockTeleportEvent(serverLockTeleport, ""));
                            }

                            // Lock share
                            bool serverLockShare = userIndividualStatus.lockShare;
                            if (isBeLockedShare != serverLockShare)
                            {
                                isBeLockedShare = serverLockShare;
                                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockShareEvent(serverLockShare));
                            }

                            // Lock seat
                            bool serverLockSeat = userIndividualStatus.lockToSeat;
                            if (isBeLockedToSeat != serverLockSeat)
                            {
                                isBeLockedToSeat = serverLockSeat;
                                // A seat lock from the server has no seat index, so table 0 and
                                // seat -1 are passed.
                                if (serverLockSeat)
                                {
                                    CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockToSpecificSeatEvent(serverLockSeat,0,-1));
                                }
                                else
                                {
                                    CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockToSeatEvent(serverLockSeat));
                                }
                            }
                        }
                        else
                        { // I am the host...so...don't request self to react anything
                            Debug.Log("[HostControlDevice][OnGetHostControlIndividualUserLockStatusRequestComplete] Self is host, no need to lock");
                        }
                    }
                }
                else
                // This happen if
                // User has HC triggered
                // User exit room
                // User join room
                // => User should not be locked => we should not find this user in returen data list
                // What we have to do is to change to unlock mode
                {
                    // This client is absent from the list. Only when the whole list is empty are
                    // its personal locks lifted. When other users are listed, its own flags are
                    // left unchanged.
                    if (statusCount <= 0)
                    { // this can only assume...user in this control list are self...but...it is better then nothing...
                        if (null != VRMeetingDataManager.instance.SessionData &&
                            null != VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData &&
                            !VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost)
                        {
                            // Each lock is lifted only if this client still holds it, so an empty
                            // reply on a client without locks raises nothing.
                            Debug.Log("[HostControlDevice][OnGetHostControlIndividualUserLockStatusRequestComplete] try to mute");

                            // On mute
                            if (isBeMuted)
                            {
                                isBeMuted = false;
                                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToMuteEvent(false));

                                // NOTIFY SELF USER TO HAVE FORCED ACTION ACCORDING TO THE MUTE STATE
                                // Mute 2 Mic for Reflector
                                CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.LocalMic.LocalMicUnmuteEvent(32));
                            }

                            // Lock teleport
                            if (isBeLockedTeleport)
                            {
                                isBeLockedTeleport = false;
                                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockTeleportEvent(false, ""));
                            }

                            // Lock share
                            if (isBeLockedShare)
                            {
                                isBeLockedShare = false;
                                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockShareEvent(false));
                            }

                            // Lock seat
                            if (isBeLockedToSeat)
                            {
                                isBeLockedToSeat = false;
                                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToLockToSeatEvent(false));
                            }
                        }
                        else
                        { // I am the host...so...don't request self to react anything
                            Debug.Log("[HostControlDevice][OnGetHostControlIndividualUserLockStatusRequestComplete] Self is host, no need to lock");
                        }
                    }
                }
            }

            Debug.Log("[HostControlDevice][OnGetHostControlIndividualUserLockStatusRequestComplete][Leave]");
        }

        void OnGetHostControlIndividualUserLockStatusRequestError(string inStr)
        {
            Debug.LogError("[HostControlDevice][OnGetHostControlIndividualUserLockStatusRequestError] inStr : " + inStr);
        }
        #endregion

        #region Application Life Cycle

        /// <summary>
        /// Logs one line per cached user, after every cache change.
        /// </summary>
        void PrintIndividualUserStatus()
        {
            if (null != individualUserDatas)
            {
                foreach (KeyValuePair<string, HostControlIndividualUserData> kvp in individualUserDatas)
                {
                    Debug.Log("[HostControlDevice][PrintIndividualUserStatus] user : " + kvp.Key + ", data : " + kvp.Value);
                }
            }
        }

        /// <summary>
        /// Sets one flag for every online user in the cache, chosen by inFunc compared
        /// case-insensitively to mute, teleport, share or seat. Null users are skipped and missing
        /// entries created. An unknown name logs an error but still adds a new entry with all flags
        /// false. Users cached but offline keep their old value.
        /// </summary>
        void UpdateAllIndividualUsersData(string inFunc, bool inLock)
        {
            User[] users = VRMeetingDataManager.instance.UsersData.AllOnlineUsers;
            for (int i = 0; i < users.Length; i++)
            {
                if (null != users[i])
                {
                    if (individualUserDatas.ContainsKey(users[i].Profile.Id))
                    {
                        // ToLower makes "Mute" and "mute" pick the same case.
                        switch (inFunc.ToLower())
                        {
                            case "mute":
                                individualUserDatas[users[i].Profile.Id].IsMute = inLock;
                                break;
                            case "teleport":
                                individualUserDatas[users[i].Profile.Id].IsLockTeleport = inLock;
                                break;
                            case "share":
                                individualUserDatas[users[i].Profile.Id].IsLockShare = inLock;
                                break;
                            case "seat":
                                individualUserDatas[users[i].Profile.Id].IsLockToSeat = inLock;
                                break;
                            default:
                                Debug.LogError("[HostControlDevice][UpdateAllIndividualUsersData] Unknown function type : " + inFunc);
                                break;
                        }
                        Debug.Log("[HostControlDevice][UpdateAllIndividualUsersData] Update user : " + users[i].Profile.Id + ", function : " + inFunc + ", lock : " + inLock);
                    }
                    else
                    {
                        HostControlIndividualUserData individualUserData = new HostControlIndividualUserData();
                        switch (inFunc.ToLower())
                        {
                            case "mute":
                                individualUserData.IsMute = inLock;
                                break;
                            case "teleport":
                                individualUserData.IsLockTeleport = inLock;
                                break;
                            case "share":
                                individualUserData.IsLockShare = inLock;
                                break;
                            case "seat":
                                individualUserData.IsLockToSeat = inLock;
                                break;
                            default:
                                Debug.LogError("[HostControlDevice][UpdateAllIndividualUsersData] Unknown function type : " + inFunc);
                                break;
                        }
                        individualUserDatas.Add(users[i].Profile.Id, individualUserData);
                        Debug.Log("[HostControlDevice][UpdateAllIndividualUsersData] Add user : " + users[i].Profile.Id + ", function : " + inFunc + ", lock : " + inLock);
                    }
                }
            }
            PrintIndividualUserStatus();
        }
        /// <summary>
        /// Only a resume acts. Both fetches run again, and the difference check in
        /// OnGetHostControlStatusDataComplete raises events only for flags that changed during the
        /// pause.
        /// </summary>
        void OnApplicationPauseCallback(bool inPause)
        {
            Debug.Log("[HostControlDevice][OnApplicationPauseCallback] inPause : "+ inPause);
            // resume from pause
            if (inPause == false)
            {
                // roomscale
                GetHostControlStatusData(OnGetHostControlStatusDataComplete, OnGetHostControlStatusDataError);

                // individual user
                string[] inUserId = new string[0];
                // The per-user reply then syncs this client's own locks against the isBe... flags.
                GetHostControlIndividualUserLockStatusRequest(inUserId, OnGetHostControlIndividualUserLockStatusRequestComplete, OnGetHostControlIndividualUserLockStatusRequestError);
            }
        }
        #endregion

        #region Recount User Count
        /// <summary>
        /// Every client records the joiner for the user list, but only an enterprise host with room
        /// flags loaded re-applies locks. A lock is re-sent when it is on room-wide or in the
        /// joiner's cached entry. It goes out as the UI trigger event a host would raise, so each
        /// one is broadcast, cached and written to the server.
        /// </summary>
        void OnOtherPlayerJoinedRoom(OtherPlayerJoinedRoomEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnOtherPlayerJoinedRoom] user : " + inEvent.userId);

            // Remove then Add keeps a single copy and moves a rejoining id to the end.
            if (joinRoomUserIds.Contains(inEvent.userId))
            {
                joinRoomUserIds.Remove(inEvent.userId);
            }
            joinRoomUserIds.Add(inEvent.userId);

            // If not enterprise host, no need to handle this flow
            if (null == hostControlStatus || false == IsEnterpriseHost(VRMeetingDataManager.instance.UsersData.Me))
            {
                // A non-enterprise host returns here too, so only enterprise hosts push locks to
                // joiners.
                return;
            }

            // INDIVIDUAL USER - HOST CONTROL
            // INITIALIZE READY FOR NEW JOINER
            HostControlIndividualUserData tempIndData = null;
            if (individualUserDatas.ContainsKey(inEvent.userId))
            {
                tempIndData = individualUserDatas[inEvent.userId];
            }
            else
            {
                // A first-time joiner gets an entry with all flags false, so only room-wide locks
                // apply to them.
                tempIndData = new HostControlIndividualUserData();
                individualUserDatas.Add(inEvent.userId, tempIndData);
            }
            // Example: room mute on and the joiner's cached share lock true from an earlier visit,
            // so both the mute and the share triggers fire, while teleport and seat stay off.
            if (hostControlStatus.IsRoomMute || tempIndData.IsMute)
            {
                CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.HostControl.HostControlUiTriggerMuteSingleUsersEvent(inEvent.userId, true));
            }
            if (hostControlStatus.IsRoomShareLock || tempIndData.IsLockShare)
            {
                CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.HostControl.HostControlUiTriggerLockShareSingleUserEvent(inEvent.userId, true));
            }
            if (hostControlStatus.IsRoomTeleportLock || tempIndData.IsLockTeleport)
            {
                CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.HostControl.HostControlUiTriggerLockTeleportSingleUserEvent(inEvent.userId, true));
            }
            if (hostControlStatus.IsRoomForceSeat || tempIndData.IsLockToSeat)
            {
                // The seat lock takes the individual path, which sends table 0 and seat -1 instead
                // of giving out a free seat.
                CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.HostControl.HostControlUiTriggerLockToSeatSingleUserEvent(inEvent.userId, true));
            }
        }

        /// <summary>
        /// Clears host control when the last enterprise host has left. Only the master client acts,
        /// and only when it is not an enterprise host itself, no enterprise host is online and some
        /// room or per-user lock is still on.
        /// </summary>
        void OnOtherPlayerLeftRoom(OtherPlayerLeftRoomEvent inEvent)
        {
            // Only need to handle the user who is host, don't care teleport/share/mute/seat case
            // If no host is left in the room, the master client clears the host control data
            if (VRMeetingMultiplayerManager.instance.IsMasterClient()
                && !IsEnterpriseHost(VRMeetingDataManager.instance.UsersData.Me)
                && !CheckIfAnyHostInRoom())
            {
                // With no lock on, there is nothing to clear and no request is sent.
                if (CheckRoomLockStatus() || CheclIndividualUserLockStatus())
                {
                    SendClearHostControlStatusDataRequest();
                }
            }
        }

        /// <summary>
        /// True as soon as one online user is an enterprise host; null entries are skipped.
        /// </summary>
        bool CheckIfAnyHostInRoom()
        {
            User[] users = VRMeetingDataManager.instance.UsersData.AllOnlineUsers;
            int userCount = users.Length;
            for (int i = 0; i < userCount; i++)
            {
                User user = users[i];
                if (null != user)
                {
                    if (IsEnterpriseHost(user))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Both conditions are needed, so a host of another paid type does not count and the room
        /// is cleared when only such hosts remain.
        /// </summary>
        bool IsEnterpriseHost(User user)
        {
            if (user.IsHost && user.UserPaidType == CommonComponent.ESyncPaidType.Enterprise)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Asks the server to clear the room data, sending a null data field with this client's
        /// host code and the file room token. Without full session data it returns silently. The
        /// reply is handled in OnClearHostControlStatusDataComplete.
        /// </summary>
        void SendClearHostControlStatusDataRequest()
        {
            if (null == VRMeetingDataManager.instance.SessionData || null == VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData || null == VRMeetingDataManager.instance.SessionData.CurrentFileRoomData)
            {
                return;
            }

            VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();

            SetHostControlInputModel setHostControlInputModel = new SetHostControlInputModel();
            setHostControlInputModel.hostCode = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode;
            setHostControlInputModel.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            setHostControlInputModel.version = Version.GetFullVersion();
            // The data field is left null here; SetHostControlStatusData fills it instead.
            setHostControlInputModel.data = null;
            webServiceHelper.ClearHostControlDataRequest(setHostControlInputModel, OnClearHostControlStatusDataComplete, OnClearHostControlStatusDataFailed);
        }

        /// <summary>
        /// Accepts only an empty or "null" reply as success; anything else is logged and the clear
        /// is not announced. On success the room is told first, then this client applies the reply
        /// as room status and fetches per-user locks again before refreshing the UI.
        /// </summary>
        void OnClearHostControlStatusDataComplete(string inStr)
        {
            if (!string.IsNullOrEmpty(inStr) && "null" != inStr)
            {
                Debug.LogError("[HostControlDevice][OnClearHostControlStatusDataComplete] return string should be null! inStr : " + inStr);
                return;
            }
            Debug.Log("[HostControlDevice][OnClearHostControlStatusDataComplete] inStr : " + inStr);

            // NOTIFY ALL USER ABOUT THE MESSAGE
            VRMeetingMultiplayerManager multiplayerMgr = VRMeetingMultiplayerManager.instance;
            // Other clients reset through OnHostControlClearRoomDataEvent when this message
            // arrives.
            multiplayerMgr.SendHostControlClearRoomDataMessage();

            // AFTER NOTIFYING OTHER USER...TRIGGER DATA RETRIEVAL FROM SERVER AND UPDATE HOST CONTROL DATA
            OnGetHostControlStatusDataComplete(inStr);
            // A "null" reply resets the status to all false and raises unlocks for flags that were
            // on; an empty reply leaves the local status unchanged.
            string[] inUserId = new string[0];
            GetHostControlIndividualUserLockStatusRequest(inUserId,
                (string inDataStr) => {
                    OnGetHostControlIndividualUserLockStatusRequestComplete(inDataStr);
                    // The UI refresh waits for the per-user reply, so room and user states are
                    // both current when it runs.
                    CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiRoomScaleBtnStatusEvent(hostControlStatus));
                },
                OnGetHostControlIndividualUserLockStatusRequestError);
        }

        void OnClearHostControlStatusDataFailed(string inStr)
        {
            Debug.LogError("[HostControlDevice][OnClearHostControlStatusDataFailed] inStr : " + inStr);
        }

        /// <summary>
        /// True if any of the nine room flags is on.
        /// </summary>
        bool CheckRoomLockStatus()
        {
            return (hostControlStatus.IsRoom3dDrawingLock ||
            hostControlStatus.IsRoomEmojiLock ||
            hostControlStatus.IsRoomForceSeat ||
            hostControlStatus.IsRoomLaserPenLock ||
            hostControlStatus.IsRoomMute ||
            hostControlStatus.IsRoomShareLock ||
            hostControlStatus.IsRoomSnapshotLock ||
            hostControlStatus.IsRoomTeamNoteLock ||
            hostControlStatus.IsRoomTeleportLock);
        }
        /// <summary>
        /// True if any cached user holds any of the four personal locks.
        /// </summary>
        bool CheclIndividualUserLockStatus()
        {
            if (null == individualUserDatas)
            {
                return false;
            }

            foreach (KeyValuePair<string, HostControlIndividualUserData> kvp in individualUserDatas)
            {
                HostControlIndividualUserData value = kvp.Value;
                if (value.IsMute ||
                    value.IsLockTeleport ||
                    value.IsLockToSeat ||
                    value.IsLockShare)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Receivers of the clear message reset without asking the server for room flags. Passing
        /// "null" resets hostControlStatus to defaults and raises unlock events for flags that were
        /// on. Then the per-user locks are fetched again and the UI is refreshed with the reset
        /// flags.
        /// </summary>
        void OnHostControlClearRoomDataEvent(VRMeetingMultiplayerHostControlClearRoomDataEvent inEvent)
        {
            // Same path a fetch takes, so the difference check still decides which unlock events
            // fire.
            OnGetHostControlStatusDataComplete("null");
            string[] inUserId = new string[0];
            GetHostControlIndividualUserLockStatusRequest(inUserId,
                (string inDataStr) => {
                    OnGetHostControlIndividualUserLockStatusRequestComplete(inDataStr);
                    CommonComponent.EventBus.TriggerEvent(new HostControlUpdateUiRoomScaleBtnStatusEvent(hostControlStatus));
                },
                OnGetHostControlIndividualUserLockStatusRequestError);
        }
        #endregion

        #region Group Teleport
        /// <summary>
        /// Builds the region list for the UI from names only, in the order the scene lookup
        /// returned the regions at enable.
        /// </summary>
        void OnHostControlRequestGroupTeleportRegionDataEvent(HostControlRequestGroupTeleportRegionDataEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlRequestGroupTeleportRegionDataEvent][Enter]");

            HostControlGroupTeleportWholeRegionsData wholeRegionsData = new HostControlGroupTeleportWholeRegionsData();
            if (null != groupTeleportRegions)
            {
                // One entry per region; spots and poses are not sent to the UI.
                wholeRegionsData.regions = new HostControlGroupTeleportRegionData[groupTeleportRegions.Length];
                for (int i = 0; i < groupTeleportRegions.Length; i++)
                {
                    HostControlGroupTeleportRegionData regionData = new HostControlGroupTeleportRegionData();
                    regionData.regionName = groupTeleportRegions[i].GetRegionName();
                    wholeRegionsData.regions[i] = regionData;
                }
            }
            CommonComponent.EventBus.TriggerEvent(new HostControlRetrieveGroupTeleportRegionDataEvent(wholeRegionsData));

            Debug.Log("[HostControlDevice][OnHostControlRequestGroupTeleportRegionDataEvent][Leave]");
        }

        /// <summary>
        /// Sends each online user a teleport to one spot of the named region, then teleports the
        /// host locally to the host spot. Users named in the spot file take their given spot first,
        /// and everybody else fills the remaining spots in ascending order. An unknown region name
        /// does nothing, while a region without spots still moves the host.
        /// </summary>
        void OnHostControlRequestGroupTeleportToSpecificRegionEvent(HostControlRequestGroupTeleportToSpecificRegionEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlRequestGroupTeleportToSpecificRegionEvent] Try to teleport users to region : " + inEvent.RegionName);

            // Find target region
            HostControlGroupTeleportRegion targetRegion = null;
            // The first region with an exactly equal name wins.
            for (int i = 0; i < groupTeleportRegions.Length; i++)
            {
                if (inEvent.RegionName == groupTeleportRegions[i].GetRegionName())
                {
                    targetRegion = groupTeleportRegions[i];
                    break;
                }
            }

            // Nothing is sent and the host stays put when no region matches.
            if (null == targetRegion)
            {
                return;
            }

            Debug.Log("[HostControlDevice][OnHostControlRequestGroupTeleportToSpecificRegionEvent] The host spot of target region is at " + (null != targetRegion.GetHostSpot() ? targetRegion.GetHostSpot().transform.position.ToString() : "null"));

            // A null spots array skips every participant but still teleports the host below.
            HostControlGroupTeleportLocation[] targetSpots = targetRegion.GetSpots();
            if (null != targetSpots)
            {
                GroupTeleportSpecifySpotData specifySpotData = inEvent.SpecifySpotData;
                // Keys are spot indexes already taken; the value is not used.
                Dictionary<int, int> occupiedSpots = new Dictionary<int, int>();
                int userCount = VRMeetingDataManager.instance.UsersData.AllOnlineUsers.Length;

                // Users whose spot is specified in file
                if (null != specifySpotData)
                {
                    Debug.Log("[HostControlDevice][OnHostControlRequestGroupTeleportToSpecificRegionEvent] Handle users specify in file...Begin");
                    // The file is matched against profile Name, not against the id.
                    for (int i = 0; i < userCount; i++)
                    {
                        string userId = VRMeetingDataManager.instance.UsersData.AllOnlineUsers[i].Profile.Id;
                        string userName = VRMeetingDataManager.instance.UsersData.AllOnlineUsers[i].Profile.Name;
                        if (specifySpotData.Spots.ContainsKey(userName))
                        {
                            int spotIndex = specifySpotData.Spots[userName];
                            // An index outside the spots array is dropped, and the second pass
                            // skips that user too, so they are not moved at all.
                            if (spotIndex >= 0 && spotIndex < targetSpots.Length)
                            {
                                // Spot indexes in the file must be distinct: a second user with
                                // the same index makes Dictionary.Add throw ArgumentException.
                                occupiedSpots.Add(spotIndex, 0);
                                Debug.Log("[HostControlDevice][OnHostControlRequestGroupTeleportToSpecificRegionEvent] Name is specified a spot: " + userName + " - " + spotIndex);
                                VRMeetingMultiplayerManager.instance.SendHostControlGroupTeleportSingleUserMessage(userId, targetSpots[spotIndex].transform.position, targetSpots[spotIndex].transform.rotation.eulerAngles, targetRegion.GetRegionName());
                            }
                        }
                    }
                    Debug.Log("[HostControlDevice][OnHostControlRequestGroupTeleportToSpecificRegionEvent] Handle users specified in file...End");
                }

                // Remaining users take the free spots in order
                Debug.Log("[HostControlDevice][OnHostControlRequestGroupTeleportToSpecificRegionEvent] Handle free users not specified in file...Begin");
                // Example: five spots, the file gives A spot 1 and C spot 3, and the online order
                // is A, B, C, D, E, F. The first pass sends A to 1 and C to 3. The second pass
                // sends B to 0, D to 2 past the taken 1, E to 4, then F finds index 5 past the end
                // and the loop stops, so F is not moved.
                int freeSpotIndex = 0;
                for (int i = 0; i < userCount; i++)
                {
                    // The local user is not skipped, so it also takes a participant spot in this
                    // pass.
                    string userId = VRMeetingDataManager.instance.UsersData.AllOnlineUsers[i].Profile.Id;
                    string userName = VRMeetingDataManager.instance.UsersData.AllOnlineUsers[i].Profile.Name;
                    if (null != specifySpotData && specifySpotData.Spots.ContainsKey(userName))
                    {
                        continue;
                    }

                    // Skips indexes taken in the first pass. freeSpotIndex only grows, so each
                    // free spot is used once.
                    while (occupiedSpots.ContainsKey(freeSpotIndex))
                    {
                        freeSpotIndex++;
                    }
                    // Once spots run out the loop ends, and the remaining users are sent nothing.
                    if (freeSpotIndex >= targetSpots.Length)
                    {
                        break;
                    }

                    Debug.Log("[HostControlDevice][OnHostControlRequestGroupTeleportToSpecificRegionEvent] Inform user id : " + userId + " to spot index : " + freeSpotIndex + ", pos : " + targetSpots[freeSpotIndex].transform.position + ", rot : " + targetSpots[freeSpotIndex].transform.rotation.eulerAngles);
                    VRMeetingMultiplayerManager.instance.SendHostControlGroupTeleportSingleUserMessage(userId, targetSpots[freeSpotIndex].transform.position, targetSpots[freeSpotIndex].transform.rotation.eulerAngles, targetRegion.GetRegionName());
                    freeSpotIndex++;
                }
                Debug.Log("[HostControlDevice][OnHostControlRequestGroupTeleportToSpecificRegionEvent] Handle free users not specified in file...End");
            }
            else
            {
                Debug.LogError("[HostControlDevice][OnHostControlRequestGroupTeleportToSpecificRegionEvent] tempTargetSpots are null.Do nothing.");
            }

            // Host self
            Debug.Log("[HostControlDevice][OnHostControlRequestGroupTeleportToSpecificRegionEvent] Handle host self...Begin");
            // The host does not wait for a message. It raises the same local teleport event that
            // participants raise on receipt, which also starts the screen fade in
            // GroupTeleportScreenFadingDevice.
            HostControlGroupTeleportLocation hostSpot = targetRegion.GetHostSpot();
            if (null != hostSpot)
            {
                Vector3 hostPos = hostSpot.transform.position;
                Vector3 hostRot = hostSpot.transform.rotation.eulerAngles;
                Debug.Log("[HostControlDevice][OnHostControlRequestGroupTeleportToSpecificRegionEvent] Self teleport to Pos : " + hostPos.x + "," + hostPos.y + ", " + hostPos.z + ", Rot : " + hostRot.x + ", " + hostRot.y + ", " + hostRot.z);
                CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToGroupTeleportEvent(hostPos.x, hostPos.y, hostPos.z, hostRot.x, hostRot.y, hostRot.z, targetRegion.GetRegionName()));
            }
            else
            {
                Debug.LogError("[HostControlDevice][OnHostControlRequestGroupTeleportToSpecificRegionEvent] tempHostSpot is null.Do nothing.");
            }
            Debug.Log("[HostControlDevice][OnHostControlRequestGroupTeleportToSpecificRegionEvent] Handle host self...End");
        }

        /// <summary>
        /// Turns a received group teleport message into the local teleport event, passing position,
        /// Euler rotation and region name on unchanged.
        /// </summary>
        void OnHostControlBeRequestGroupTeleportEvent(VRMeetingMultiplayerHostControlBeRequestGroupTeleportEvent inEvent)
        {
            Debug.Log("[HostControlDevice][OnHostControlBeRequestGroupTeleportEvent] Pos : " + inEvent.PosX + "," + inEvent.PosY + ", " + inEvent.PosZ + ", Rot : " + inEvent.RotX + ", " + inEvent.RotY + ", " + inEvent.RotZ);
            CommonComponent.EventBus.TriggerEvent(new HostControlBeRequestedToGroupTeleportEvent(inEvent.PosX, inEvent.PosY, inEvent.PosZ, inEvent.RotX, inEvent.RotY, inEvent.RotZ, inEvent.RegionName));
        }
        #endregion
    }
}
