/*
 * Drives the host's control menu: room feature locks, the mute, teleport, share and seat locks for
 * all users, and the participant and host user lists. Button handlers change local flags and send
 * trigger events over the event bus. The room state comes back as a status event, which overwrites
 * the feature flags, switches every button's look and ends the loading view. While enabled, the
 * menu listens for joins, leaves, seat teleports and close requests, and on app resume it
 * refreshes the lists and asks for status again.
 */
using System;
using UnityEngine;
using Photon.Pun;


using VRMeeting.Events.UI;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.TableEvents;
using VRMeeting.Events.HostControl;

namespace VRMeeting.Menu.HostControl
{
    /// <summary>
    /// Host control questionnaire menu UI
    /// </summary>
    public class HostControlMenuController : SubMenuController
    {
        //Host user manual UI
        [SerializeField] private GameObject groupTeleportUi;

        //UI custom class object
        private HostControlMenuView hostControlMenuView;

        //Variable to manage status
        private bool isLockAll;
        /// <summary>
        /// These five feature locks mirror the room state and are overwritten by each status event.
        /// isLockAll is kept equal to all five being set, either through IsAllRoomFunctionLock or
        /// by the lock-all button copying its value into them.
        /// </summary>
        private bool isLockSnapshot;
        private bool isLockTeamNote;
        private bool isLockLaser;
        private bool isLock3dDrawing;
        private bool isLockEmoji;

        /// <summary>
        /// These four all-user flags change only through their buttons, never through the status
        /// event. They are used to give users who join later the same locks.
        /// </summary>
        private bool isMuteAll;
        private bool isLockTeleportAll;
        private bool isLockShareAll;
        /// <summary>
        /// Seat and teleport are linked in one direction each: locking seat also locks teleport,
        /// and unlocking teleport also unlocks seat. The other two actions leave the partner as it
        /// is.
        /// </summary>
        private bool isLockToSeatAll;

        /// <summary>
        /// True from OnEnable to OnDisable; the seat teleport and close request handlers close the
        /// menu only while it is set, and log an error otherwise.
        /// </summary>
        private bool isOpened;

        /// <summary>
        /// Register events
        /// </summary>
        private void OnEnable()
        {
            // Every listener added here has a matching removal with the same handler in OnDisable,
            // so an event added here needs its removal added there too.
            CommonComponent.EventBus.StartListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
            CommonComponent.EventBus.StartListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            // The room status event is the only place in this controller that ends the loading
            // view.
            CommonComponent.EventBus.StartListeningEvent<HostControlUpdateUiRoomScaleBtnStatusEvent>(OnHostControlUpdateUiRoomScaleBtnStatusEvent);
            CommonComponent.EventBus.StartListeningEvent<RequestTeleportEnterSeatEvent>(OnTeleportEnterSeat);
            CommonComponent.EventBus.StartListeningEvent<RequestTeleportExitSeatEvent>(OnTeleportExitSeat);
            // Close requests from elsewhere are handled like a seat teleport: the menu closes only
            // if it is open.
            CommonComponent.EventBus.StartListeningEvent<HostControlRequestCloseHostControlMenuEvent>(OnHostControlRequestCloseHostControlMenuEvent);

            //VRMeeting.APP lifecycle management
            if (null != VRMeetingAppLifeCycleManager.instance)
            {
                // The same priority and callback pair is used to unregister in OnDisable.
                VRMeetingAppLifeCycleManager.instance.RegisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.HostControlMenuController, OnApplicationPauseCallback);
            }

            //Initial flash plate remains in its original position
            hostControlMenuView.MoveAboveGenie();
            //Follow the camera
            hostControlMenuView.StartToFollowCameraRig();

            isOpened = true;

            // Telemetry is paired: each enable sends an open event and each disable sends a close
            // event.
            CommonComponent.EventBus.TriggerEvent(new HostControlTelemetryOpenUiEvent());
        }
        /// <summary>
        /// Cancellation event
        /// </summary>
        private void OnDisable()
        {
            CommonComponent.EventBus.StopListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
            CommonComponent.EventBus.StopListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            CommonComponent.EventBus.StopListeningEvent<HostControlUpdateUiRoomScaleBtnStatusEvent>(OnHostControlUpdateUiRoomScaleBtnStatusEvent);
            CommonComponent.EventBus.StopListeningEvent<RequestTeleportEnterSeatEvent>(OnTeleportEnterSeat);
            CommonComponent.EventBus.StopListeningEvent<RequestTeleportExitSeatEvent>(OnTeleportExitSeat);
            CommonComponent.EventBus.StopListeningEvent<HostControlRequestCloseHostControlMenuEvent>(OnHostControlRequestCloseHostControlMenuEvent);

            if (null != VRMeetingAppLifeCycleManager.instance)
            {
                VRMeetingAppLifeCycleManager.instance.UnregisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.HostControlMenuController, OnApplicationPauseCallback);
            }

            //Stop following
            hostControlMenuView.StopToFollowCameraRig();
            isOpened = false;

            CommonComponent.EventBus.TriggerEvent(new HostControlTelemetryCloseUiEvent());

        }
        /// <summary>
        /// Registration event
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Added in Awake and removed in OnDestroy, so individual user data still reaches the
            // view while the menu is disabled.
            CommonComponent.EventBus.StartListeningEvent<HostControlUpdateUiIndUserEvent>(OnHostControlUpdateIndUserUiEvent);
        }
        /// <summary>
        /// Cancellation event
        /// </summary>
        protected override void OnDestroy()
        {
            // The base cleanup runs first, and then this class's Awake listener is removed.
            base.OnDestroy();
            CommonComponent.EventBus.StopListeningEvent<HostControlUpdateUiIndUserEvent>(OnHostControlUpdateIndUserUiEvent);
        }
        /// <summary>
        ///UI initialization
        /// </summary>
        public override void Init()
        {
            Debug.Log($"[HostControlMenuController][Init][Enter]");
            base.Init();

            // SetMenuView keeps a view found here, since it only fills an empty field.
            if (null == hostControlMenuView)
            {
                //Take the UI component of menu prefab when it is null.
                hostControlMenuView = GetComponent<HostControlMenuView>();

            }

            // With a view, the menu is placed in front of the head, both lists are built, and the
            // room status and joined user data are requested.
            if (null != hostControlMenuView)
            {
                 //Rearrange the user element list
                hostControlMenuView.SetupInitPos();
                 //UI update
                hostControlMenuView.UpdateSingleUserUis();
                // Host users have their own list, rebuilt separately from the participant list.
                hostControlMenuView.UpdateSingleHostUserUis();
                //Initialization of room status management
                CommonComponent.EventBus.TriggerEvent(new HostControlUiRequestStatusDataEvent());
                // The loading view shown after the status request is hidden only when the status
                // event handler finishes applying the room state.
                hostControlMenuView.ShowLoadingUi(true);

                //Initialize individual user management
                CommonComponent.EventBus.TriggerEvent(new HostControlUiRequestNewJoinRoomUserDataEvent());
                //Initialize individual user management UI
                hostControlMenuView.DelayScrollToInitPos();
            }

            //Solved the problem of unable to be in desired position due to superior changes caused by uibtn
            transform.SetParent(null);

            //Adhere to the CameraRig
            hostControlMenuView.StartToFollowCameraRig();

            //Touch status check to initialize individual management
            hostControlMenuView.UpdateLockAllIndividualBtnStatus();

            Debug.Log($"[HostControlMenuController][Init][Leave]");
        }
        /// <summary>
        /// Application and device data synchronization
        /// </summary>
        public void RetrieveIndUserDataFromDevice()
        {
            Debug.Log($"[HostControlMenuController][RetrieveIndUserDataFromDevice]");
            // Only sends the request; the data arrives as HostControlUpdateUiIndUserEvent and is
            // applied by OnHostControlUpdateIndUserUiEvent.
            CommonComponent.EventBus.TriggerEvent(new HostControlRetrieveIndUserDataEvent());
        }
        /// <summary>
        /// Virtual menu container is given
        /// </summary>
        protected override void SetMenuView(MenuView inMenuView)
        {
            Debug.Log($"[HostControlMenuController][SetMenuView][Enter]");
            // Keeps the first view only; the cast gives null for any other view type, and a later
            // call may then set it.
            if(null == hostControlMenuView)
            {
                hostControlMenuView = (inMenuView as HostControlMenuView);
            }
            Debug.Log($"[HostControlMenuController][SetMenuView][Leave]");

        }
        /// <summary>
        /// Creating a data class for menu contents
        /// </summary>
        protected override void CreateMenuModel()
        {
            // No model is built: the menu's state lives in this controller's flags.
            Debug.Log($"[HostControlMenuController][CreateMenuModel]");

        }
        /// <summary>
        /// Button with all the room functions prohibited on button event
        /// </summary>
        public void OnLockRoomAllButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockRoomAllButtonClick][Enter] original isLockAll : {isLockAll}");

            //Change status variable
            isLockAll = !isLockAll;
            Debug.Log($"[HostControlMenuController][OnLockRoomAllButtonClick] isLockAll : {isLockAll}");

            //Others keep sync
            isLock3dDrawing = isLockAll;
            // Lock all copies its new value into all five features, so turning it off also unlocks
            // features that were locked one at a time. Only the lock-all event is sent, not one
            // event per feature.
            isLockLaser = isLockAll;
            isLockTeamNote = isLockAll;
            isLockSnapshot = isLockAll;
            isLockEmoji = isLockAll;

            //Trigger an event to notify other parts
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomAllEvent(isLockAll));

            Debug.Log($"[HostControlMenuController][OnLockRoomAllButtonClick][Leave]");
        }
        /// <summary>
        /// Button that prohibits room laser feature on button events
        /// </summary>
        public void OnLockRoomLaserButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockRoomLaserButtonClick][Enter]");

            //Change status variable
            isLockLaser = !isLockLaser;
            // isLockAll is recomputed after each single toggle. For example, with snapshot, note,
            // drawing and emoji locked, locking the laser makes it true, and unlocking any of the
            // five makes it false again. Each feature handler sends only its own feature's event.
            isLockAll = IsAllRoomFunctionLock();

            //Trigger an event to notify other parts
             CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomLaserEvent(isLockLaser));

            Debug.Log($"[HostControlMenuController][OnLockRoomLaserButtonClick][Leave]");
        }
        /// <summary>
        /// A button that prohibits room team note function 
        /// </summary>
        public void OnLockRoomTeamNoteButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockRoomTeamNoteButtonClick][Enter]");

            //Change status variable
            isLockTeamNote = !isLockTeamNote;
            // Works the same way as the laser handler: it toggles the flag and recomputes lock
            // all, here for the team note.
            isLockAll = IsAllRoomFunctionLock();

            //Trigger an event to notify other parts
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomTeamNoteEvent(isLockTeamNote));

            Debug.Log($"[HostControlMenuController][OnLockRoomTeamNoteButtonClick][Leave]");
        }
        /// <summary>
        /// A button to prohibit room 3D drawing on button event
        /// </summary>
        public void OnLockRoom3dDrawingButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockRoom3dDrawingButtonClick][Enter]");

            //Change status variable
            isLock3dDrawing = !isLock3dDrawing;
            isLockAll = IsAllRoomFunctionLock();

            //Trigger an event to notify other parts
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoom3dDrawingEvent(isLock3dDrawing));

            Debug.Log($"[HostControlMenuController][OnLockRoom3dDrawingButtonClick][Leave]");
        }
        /// <summary>
        /// Button prohibited from taking photos on button events
        /// </summary>
        public void OnLockRoomSnapshotButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockRoomSnapshotButtonClick][Enter]");

            //Change status variable
            isLockSnapshot = !isLockSnapshot;
            isLockAll = IsAllRoomFunctionLock();

            //Trigger an event to notify other parts
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockSnapshotEvent(isLockSnapshot));

            Debug.Log($"[HostControlMenuController][OnLockRoomSnapshotButtonClick][Leave]");
        }
        /// <summary>
        /// Button for prohibiting emoji on button event
        /// </summary>
        public void OnLockRoomEmojiButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockRoomEmojiButtonClick][Enter]");

            //Change status variable
            isLockEmoji = !isLockEmoji;
            isLockAll = IsAllRoomFunctionLock();

            //Trigger an event to notify other parts
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomEmojiEvent(isLockEmoji));

            Debug.Log($"[HostControlMenuController][OnLockRoomEmojiButtonClick][Leave]");
        }
        /// <summary>
        /// Handling button events to prohibit sound of all users
        /// </summary>
        public void OnMuteAllUsersButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnMuteAllUsersButtonClick][Enter]");
            // Mute and unmute are two buttons that set the flag to a fixed value instead of
            // toggling it; the teleport, share and seat handlers below work the same way.
            isMuteAll = true;
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerMuteAllUsersEvent(true));
            Debug.Log($"[HostControlMenuController][OnMuteAllUsersButtonClick][Leave]");
        }
        /// <summary>
        /// Handling a button event to permit sound of all users
        /// </summary>
        public void OnUnMuteAllUsersButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnUnMuteAllUsersButtonClick][Enter]");
            // With the flag cleared, users who join later are no longer forced muted.
            isMuteAll = false;
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerMuteAllUsersEvent(false));
            Debug.Log($"[HostControlMenuController][OnUnMuteAllUsersButtonClick][Leave]");
        }
        /// <summary>
        /// Handles button events to prohibit the use of teleports for all users.
        /// </summary>
        public void OnLockAllUsersTeleportButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockAllUsersTeleportButtonClick][Enter]");
            isLockTeleportAll = true;
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockTeleportAllUsersEvent(true));
            Debug.Log($"[HostControlMenuController][OnLockAllUsersTeleportButtonClick][Leave]");
        }
        /// <summary>
        /// Handling button events to allow all users to use teleport
        /// </summary>
        public void OnUnLockAllUsersTeleportButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnUnLockAllUsersTeleportButtonClick][Enter]");
            // With the flag cleared, the teleport lock is no longer forced on users who join
            // later.
            isLockTeleportAll = false;
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockTeleportAllUsersEvent(false));

            // Unlocking teleport also unlocks move to seat, so two events go out: teleport false,
            // then seat false.
            OnUnLockAllUsersToSeatButtonClick();

            Debug.Log($"[HostControlMenuController][OnUnLockAllUsersTeleportButtonClick][Leave]");
        }
        /// <summary>
        /// Handling button events to prohibit the use of post-it
        /// </summary>
        public void OnLockAllUsersShareButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockAllUsersShareButtonClick][Enter]");
            // The share lock is not linked to the teleport and seat pair.
            isLockShareAll = true;
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockShareAllUsersEvent(true));
            Debug.Log($"[HostControlMenuController][OnLockAllUsersShareButtonClick][Leave]");
        }
        /// <summary>
        /// Handling button events to allow the use of post-it
        /// </summary>
        public void OnUnLockAllUsersShareButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnUnLockAllUsersShareButtonClick][Enter]");
            isLockShareAll = false;
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockShareAllUsersEvent(false));
            Debug.Log($"[HostControlMenuController][OnUnLockAllUsersShareButtonClick][Leave]");
        }
        /// <summary>
        /// Handling of button event to prohibit move to seat
        /// </summary>
        public void OnLockAllUsersToSeatButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockAllUsersToSeatButtonClick][Enter]");

            // Locking move to seat first locks teleport through its handler, so two events go out:
            // teleport true, then seat true.
            OnLockAllUsersTeleportButtonClick();

            isLockToSeatAll = true;
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockToSeatAllUsersEvent(true));
            Debug.Log($"[HostControlMenuController][OnLockAllUsersToSeatButtonClick][Leave]");
        }
        /// <summary>
        /// Handling button event to unlock move to seat
        /// </summary>
        public void OnUnLockAllUsersToSeatButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnUnLockAllUsersToSeatButtonClick][Enter]");
            // Unlocking seat alone leaves the teleport lock as it is.
            isLockToSeatAll = false;
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockToSeatAllUsersEvent(false));
            Debug.Log($"[HostControlMenuController][OnUnLockAllUsersToSeatButtonClick][Leave]");
        }

        /// <summary>
        ///Close button event handling
        /// </summary>
        public void OnCloseButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnCloseButtonClick][Enter]");

            // The close is announced on the event bus before Close runs; every event-driven close
            // takes this same path.
            CommonComponent.EventBus.TriggerEvent(new SubMenuCloseEvent());
            Close();

            Debug.Log($"[HostControlMenuController][OnCloseButtonClick][Leave]");
        }
        /// <summary>
        /// Open the submenu
        /// </summary>
        /// <param name="openCompleteCallback"> Open finish callback </param>
        public override void Open(Action openCompleteCallback = null)
        {
            Debug.Log($"[HostControlMenuController][Open][Enter]");
            base.Open(openCompleteCallback);


            Debug.Log($"[HostControlMenuController][Open][Leave]");
        }
        /// <summary>
        /// Close the submenu
        /// </summary>
        /// <param name="closeCompleteCallback"> Close the finish callback</param>
        public override void Close(Action closeCompleteCallback = null)
        {
            Debug.Log($"[HostControlMenuController][Close][Enter]");
            // The base.OnDestroy call below skips this class's override, so the individual user
            // listener added in Awake stays registered after Close.
            base.Close(closeCompleteCallback);

            //Remove the events registered by the base class
            base.OnDestroy();

            Debug.Log($"[HostControlMenuController][Close][Leave]");
        }
        /// <summary>
        /// If you add a user to a room
        /// </summary>
        /// <param name="inEvent"> Function parameter </param>
        private void OnOtherPlayerJoinedRoom(OtherPlayerJoinedRoomEvent inEvent)
        {
            // Each join rebuilds both lists, gives the new user the all-user locks the host set,
            // asks for individual data and resets the scroll.
            Debug.Log($"[HostControlMenuController][OnOtherPlayerJoinedRoom][Enter] User joined room, id : {inEvent.userId}");
            // UI refresh when a user is added
            hostControlMenuView.UpdateSingleUserUis();
            // The newcomer's plate is moved to the top of the participant list.
            hostControlMenuView.MoveUserToListTop(inEvent.userId);
            // UI refresh even when added host user
            hostControlMenuView.UpdateSingleHostUserUis();
            // Each set all-user flag is forced onto the new user's individual controls, named by
            // the keys mute, share, teleport and seat; flags that are false send nothing. For
            // example, after mute all a joining user is forced muted, and after unmute all nothing
            // is forced.
            if(isMuteAll)
            {
                hostControlMenuView.ForceUpdateAllIndividualLockStatus(inEvent.userId, "mute", isMuteAll);
            }
            if(isLockShareAll)
            {
                hostControlMenuView.ForceUpdateAllIndividualLockStatus(inEvent.userId, "share", isLockShareAll);
            }
            if(isLockTeleportAll)
            {
                hostControlMenuView.ForceUpdateAllIndividualLockStatus(inEvent.userId, "teleport", isLockTeleportAll);
            }
            if(isLockToSeatAll)
            {
                hostControlMenuView.ForceUpdateAllIndividualLockStatus(inEvent.userId, "seat", isLockTeleportAll);
            }
            

            //Initialize individual management UI
            RetrieveIndUserDataFromDevice();
            hostControlMenuView.DelayScrollToInitPos();

            //Touch status check to initialize individual management
            hostControlMenuView.UpdateLockAllIndividualBtnStatus();

            Debug.Log($"[HostControlMenuController][OnOtherPlayerJoinedRoom][Leave]");
        }
        /// <summary>
        /// If you remove a user from a room
        /// </summary>
        /// <param name="inEvent"> Function parameter </param>
        private void OnOtherPlayerLeftRoom(OtherPlayerLeftRoomEvent inEvent)
        {
            // A leave rebuilds both lists and the lock-all button state, but requests no
            // individual data.
            Debug.Log($"[HostControlMenuController][OnOtherPlayerLeftRoom][Enter] User lefted room, id : {inEvent.user.Profile.Id}");
            // UI refresh when removing a user
            hostControlMenuView.UpdateSingleUserUis();
            // UI refresh when a user is removed Host user
            hostControlMenuView.UpdateSingleHostUserUis();

            //Touch status check to initialize individual management
            hostControlMenuView.UpdateLockAllIndividualBtnStatus();

            Debug.Log($"[HostControlMenuController][OnOtherPlayerLeftRoom][Leave]");
        }
        /// <summary>
        /// Overall room native module status request callback
        /// </summary>
        /// <param name="inEvent"> Function parameter </param>
        private void OnHostControlUpdateUiRoomScaleBtnStatusEvent(HostControlUpdateUiRoomScaleBtnStatusEvent inEvent)
        {
            // The five feature flags are copied from the server state and isLockAll is derived
            // from them; the mute, teleport, share and seat flags stay unchanged.
            Debug.Log($"[HostControlMenuController][OnHostControlUpdateUiRoomScaleBtnStatusEvent] inEvent.statusData : {inEvent.statusData}");

            //Status variable update
            isLock3dDrawing = inEvent.statusData.IsRoom3dDrawingLock;
            isLockLaser = inEvent.statusData.IsRoomLaserPenLock;
            isLockTeamNote = inEvent.statusData.IsRoomTeamNoteLock;
            isLockSnapshot = inEvent.statusData.IsRoomSnapshotLock;
            isLockEmoji = inEvent.statusData.IsRoomEmojiLock;
            // For example, drawing, laser, note and snapshot locked with emoji open gives
            // isLockAll false.
            isLockAll = IsAllRoomFunctionLock();

            //UI change (related to require - only UI)
            if (inEvent.statusData.IsRoom3dDrawingLock) //lock
            {
                // A locked feature gets the unlock form of its button and the locked pressed look;
                // an unlocked one gets the reverse. Each else-if condition is the exact opposite
                // of its if, so one branch always runs per feature.
                hostControlMenuView.SwitchToUnLock3dDrawBtn();
                hostControlMenuView.OnLockRoom3dDrawingBtnPressUp();
            }
            else if (!inEvent.statusData.IsRoom3dDrawingLock) //unlock
            {
                hostControlMenuView.SwitchToLock3dDrawBtn();
                hostControlMenuView.OnUnLockRoom3dDrawingBtnPressUp();
            }

            if (inEvent.statusData.IsRoomTeamNoteLock) //lock
            {
                hostControlMenuView.SwitchToUnLockTeamNoteBtn();
                hostControlMenuView.OnLockRoomTeamNoteBtnPressUp();
            }
            else if (!inEvent.statusData.IsRoomTeamNoteLock) //unlock
            {
                hostControlMenuView.SwitchToLockTeamNoteBtn();
                hostControlMenuView.OnUnLockRoomTeamNoteBtnPressUp();
            }

            if (inEvent.statusData.IsRoomLaserPenLock) //lock
            {
                hostControlMenuView.SwitchToUnLockLaserPenBtn();
                hostControlMenuView.OnLockRoomLaserBtnPressUp();
            }
            else if (!inEvent.statusData.IsRoomLaserPenLock) //unlock
            {
                hostControlMenuView.SwitchToLockLaserPenBtn();
                hostControlMenuView.OnUnLockRoomLaserBtnPressUp();
            }

            if (inEvent.statusData.IsRoomSnapshotLock) //lock
            {
                hostControlMenuView.SwitchToUnLockSnapshotBtn();
                hostControlMenuView.OnLockRoomSnapshotBtnPressUp();
            }
            else if (!inEvent.statusData.IsRoomSnapshotLock) //unlock
            {
                hostControlMenuView.SwitchToLockSnapshotBtn();
                hostControlMenuView.OnUnLockRoomSnapshotBtnPressUp();
            }

            if (inEvent.statusData.IsRoomEmojiLock) //lock
            {
                hostControlMenuView.SwitchToUnLockEmojiBtn();
                hostControlMenuView.OnLockRoomEmojiBtnPressUp();
            }
            else if (!inEvent.statusData.IsRoomEmojiLock) //unlock
            {
                hostControlMenuView.SwitchToLockEmojiBtn();
                hostControlMenuView.OnUnLockRoomEmojiBtnPressUp();
            }

            // The all-user states set only the buttons' look here; the flags used for joining
            // users keep their values.
            if (inEvent.statusData.IsRoomMute) //Muting
            {
                hostControlMenuView.SwitchToUnMuteAllBtn();
                hostControlMenuView.OnMuteAllBtnPressUp();
            }
            else //Unmuted
            {
                hostControlMenuView.SwitchToMuteAllBtn();
                hostControlMenuView.OnUnMuteAllBtnPressUp();

            }

            if (inEvent.statusData.IsRoomTeleportLock) //Teleport Lock
            {
                hostControlMenuView.SwitchToUnLockTeleportAllBtn();
                hostControlMenuView.OnLockTeleportAllBtnPressUp();
            }
            else //Teleport Unlock
            {
                hostControlMenuView.SwitchToLockTeleportAllBtn();
                hostControlMenuView.OnUnLockTeleportAllBtnPressUp();
            }

            if (inEvent.statusData.IsRoomShareLock) // Prohibit the use of Sticky Note
            {
                hostControlMenuView.SwitchToUnLockShareAllBtn();
                hostControlMenuView.OnLockShareAllBtnPressUp();
            }
            else //Allow Sticky Note
            {
                hostControlMenuView.SwitchToLockShareAllBtn();
                hostControlMenuView.OnUnLockShareAllBtnPressUp();

            }

            // Move to seat is read from IsRoomForceSeat, separately from the teleport state.
            if (inEvent.statusData.IsRoomForceSeat) //Prohibit sitting down and force seat change
            {
                hostControlMenuView.SwitchToUnLockToSeatAllBtn();
                hostControlMenuView.OnLockToSeatAllBtnPressUp();
            }
            else //Allow Move to Seat
            {
                hostControlMenuView.SwitchToLockToSeatAllBtn();
                hostControlMenuView.OnUnLockToSeatAllBtnPressUp();
            }
            // Individual data is requested after the room state is applied, and the loading view
            // shown by Init or on resume ends here.
            RetrieveIndUserDataFromDevice();
            //Loading UI termination
            hostControlMenuView.ShowLoadingUi(false);

        }
        /// <summary>
        /// Request callback for individual user management
        /// </summary>
        /// <param name="inEvent"> Function parameter </param>
        private void OnHostControlUpdateIndUserUiEvent(HostControlUpdateUiIndUserEvent inEvent)
        {
            // Passes the individual users' data straight to the view, whether or not the menu is
            // enabled.
            Debug.Log($"[HostControlMenuController][OnHostControlUpdateIndUserUiEvent]");

            //UI update
            hostControlMenuView.UpdateIndividualUsersView(inEvent.individualUsersData);
        }
        /// <summary>
        /// Teleport to Seat Callback
        /// </summary>
        /// <param name="inEvent"> Function parameter</param>
        private void OnTeleportEnterSeat(RequestTeleportEnterSeatEvent inEvent)
        {
            Debug.Log($"[HostControlMenuController][OnTeleportEnterSeat][Enter]");

            //Not closed via UIbtn
            if (isOpened)
            {
                // Sitting down closes the menu through the close button's path, which also
                // announces the close on the event bus.
                OnCloseButtonClick();
            }
            else
            {
                Debug.LogError($"[HostControlMenuController][OnTeleportEnterSeat] The UI is not opened, but called close");
            }

            Debug.Log($"[HostControlMenuController][OnTeleportEnterSeat][Leave]");
        }
        /// <summary>
        /// Teleport to Seat End Callback
        /// </summary>
        /// <param name="inEvent"> Function parameter </param>
        private void OnTeleportExitSeat(RequestTeleportExitSeatEvent inEvent)
        {
            Debug.Log($"[HostControlMenuController][OnTeleportExitSeat][Enter]");

            //Not closed via UIbtn
            if (isOpened)
            {
                // Standing up closes the menu the same way as sitting down.
                OnCloseButtonClick();
            }
            else
            {
                Debug.LogError($"[HostControlMenuController][OnTeleportExitSeat] The UI is not opened, but called close");
            }

            Debug.Log($"[HostControlMenuController][OnTeleportExitSeat][Leave]");
        }
        /// <summary>
        /// At the end of Teleportation to Seat , End the Host control menu.
        /// </summary>
        /// <param name="inEvent"> Function parameter </param>
        private void OnHostControlRequestCloseHostControlMenuEvent(HostControlRequestCloseHostControlMenuEvent inEvent)
        {
            Debug.Log($"[HostControlMenuController][OnHostControlRequestCloseHostControlMenuEvent]");

            //Not closed via UIbtn
            if (isOpened)
            {
                // A close request received while the menu is disabled only logs an error.
                OnCloseButtonClick();
            }
            else
            {
                Debug.LogError($"[HostControlMenuController][OnHostControlRequestCloseHostControlMenuEvent] The UI is not opened, but called close");
            }
        }
        /// <summary>
        /// Confirm that all room functions are completely turned off
        /// </summary>
        /// <returns>If all room functions are completely turned off, true, if some room functions are turned on, false.</returns>
        private bool IsAllRoomFunctionLock()
        {
            // Only the five features count; the mute, teleport, share and seat flags do not affect
            // lock all.
            return isLockSnapshot && isLockTeamNote && isLockLaser && isLock3dDrawing && isLockEmoji;
        }
        /// <summary>
        /// VRMeeting.APP life cycle management callback
        /// </summary>
        /// <param name="inPause"> Whether to pause or release</param>
        private void OnApplicationPauseCallback(bool inPause)
        {
            Debug.Log($"[HostControlMenuController][OnApplicationPauseCallback] inPause : {inPause}");

          // Only a resume refreshes; a pause does nothing. The refresh repeats Init's list, status
          // and scroll steps without placing the menu again, and also requests individual data at
          // once.
          if(!inPause)
          {
                Debug.Log($"[HostControlMenuController][OnApplicationPauseCallback] refresh the UI");
                //UI refresh
                hostControlMenuView.UpdateSingleUserUis();
                hostControlMenuView.UpdateSingleHostUserUis();
                RetrieveIndUserDataFromDevice();

                //Request the room status data
                CommonComponent.EventBus.TriggerEvent(new HostControlUiRequestStatusDataEvent());
                // As in Init, the loading view stays until the status event handler hides it.
                hostControlMenuView.ShowLoadingUi(true);

                // Joined user data is requested after the status request, in the same order as
                // Init.
                CommonComponent.EventBus.TriggerEvent(new HostControlUiRequestNewJoinRoomUserDataEvent());

                hostControlMenuView.DelayScrollToInitPos();

                //Touch status check to initialize individual management
                hostControlMenuView.UpdateLockAllIndividualBtnStatus();
            }
        }
        /// <summary>
        /// Group Teleport Function Menu On/Off Function in Demo version
        /// </summary>
        public void ShowGroupTeleportUi()
        {
            // Only shows the group teleport UI; this controller never hides it.
            groupTeleportUi.SetActive(true);
        }
        /// <summary>
        /// Click on the creators tab to update the UI.
        /// </summary>
        public void OnHostUserTabBtnClick()
        {
            // The host tab rebuilds only the host user list.
            hostControlMenuView.UpdateSingleHostUserUis();
        }
        /// <summary>
        /// Click on the participant tab to update the UI and the lock-all button status.
        /// </summary>
        public void OnParticipantTabBtnClick()
        {
            hostControlMenuView.UpdateSingleUserUis();
            hostControlMenuView.UpdateLockAllIndividualBtnStatus();
        }
    }
}
