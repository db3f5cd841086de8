/*
 * Drives the host control panel in a meeting room. It keeps the room-wide lock flags, shows them
 * on the panel, and turns button clicks into host-control events on the shared event bus. Start
 * builds the user list and asks for the current room status. That status comes back as an event,
 * which overwrites every flag and lifts the loading blocker. Per-user clicks, users joining or
 * leaving, host and co-host changes, room clearing and app resume all pass through the same flags
 * and view refresh helpers. OnEnable and OnDisable register and release every handler as a pair,
 * and isOpened records whether the panel is live.
 */
using System.Collections;
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.AvatarEvents;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.Multiplayer.HostControl;
using VRMeeting.Events.PDS;
using VRMeeting.Events.PDS.UI.Panel;
using VRMeeting.Events.SyncMenu;
using VRMeeting.Events.TableEvents;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;
using VRMeeting.Menu.MeetingMinutes;
using VRMeeting.PDS.UI.Panel.HostControl;
using VRMeeting.Users;

namespace VRMeeting.PDS.UI.Panel
{
    /// <summary>
    /// The lock flags here belong only to this panel instance. They are filled from status events
    /// and changed by button clicks, and every change is echoed both to hostControlView and to the
    /// event bus.
    /// </summary>
    public class PDSPanelHostControlController : PDSPanelBaseController
    {
        [SerializeField] private PDSPanelHostControlView hostControlView;
        [SerializeField] private PDSPanelRoomSettingController roomSettingController;
        [SerializeField] private MeetingMinutesMenuController meetingMinutesMenuController;
        [SerializeField] private PDSPanelHostCodeDialogController hostCodeDialogController;

        /// <summary>
        /// The nine flags isLockSnapshot through isLockToSeatAll are the room-wide lock states;
        /// isLockAll is kept equal to their conjunction by IsAllRoomFunctionLock after each single
        /// toggle.
        /// </summary>
        private bool isLockAll;
        private bool isLockSnapshot;
        private bool isLockTeamNote;
        private bool isLockLaser;
        private bool isLock3dDrawing;
        private bool isLockEmoji;
        private bool isMuteAll;
        private bool isLockTeleportAll;
        private bool isLockShareAll;
        private bool isLockToSeatAll;
        /// <summary>
        /// Set in OnEnable and cleared in OnDisable; the close-request handlers use it to close
        /// only a panel that is currently enabled.
        /// </summary>
        private bool isOpened;
        /// <summary>
        /// Filled once in Start and read by SetHostControlPanelEnable, UpdateAllUserItem and the
        /// language handler, so host-only controls follow the value captured at Start.
        /// </summary>
        private bool meIsHost;
        private bool isPersonalOffice;
        private const bool LockAllPhaseTwo = true;
        /// <summary>
        /// Only assigned when the local user is host, so it is only meaningful in that case; it is
        /// reused to redraw capacity text after a language change.
        /// </summary>
        private int roomCapacityNum;

        /// <summary>
        /// Subscribes to every event this panel reacts to, registers the pause callback, marks the
        /// panel open and sends the open-UI telemetry event. Unity runs OnEnable before the first
        /// Start, so the handlers already exist when Start publishes its status requests.
        /// </summary>
        private void OnEnable()
        {
            Debug.Log("[PDSPanelHostControlController::OnEnable]");
            CommonComponent.EventBus.StartListeningEvent<HostControlRequestUiShowLoadingEvent>(
                OnHostControlRequestUiShowLoadingEvent);
            CommonComponent.EventBus.StartListeningEvent<CreateAvatarEvent>(OnCreateAvatarEvent);
            CommonComponent.EventBus.StartListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            CommonComponent.EventBus.StartListeningEvent<HostControlUpdateUiRoomScaleBtnStatusEvent>(
                OnHostControlUpdateUiRoomScaleBtnStatusEvent);
            CommonComponent.EventBus.StartListeningEvent<HostControlUpdateUiIndUserEvent>(
                OnHostControlUpdateIndUserUiEvent);
            CommonComponent.EventBus.StartListeningEvent<RequestTeleportEnterSeatEvent>(OnTeleportEnterSeat);
            CommonComponent.EventBus.StartListeningEvent<RequestTeleportExitSeatEvent>(OnTeleportExitSeat);
            CommonComponent.EventBus.StartListeningEvent<HostControlRequestCloseHostControlMenuEvent>(
                OnHostControlRequestCloseHostControlMenuEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerUserIsHostChangeEvent>(
                OnVRMeetingMultiplayerUserIsHostChangeEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeAssignedCoHostEvent>(
                OnBeAssignedCoHostEvent);
            CommonComponent.EventBus.StartListeningEvent<VRMeetingMultiplayerHostControlBeUnAssignedCoHostEvent>(
                OnBeUnAssignedCoHostEvent);
            CommonComponent.EventBus.StartListeningEvent<ClearRoomCompleteEvent>(OnClearRoomComplete);

            CommonComponent.EventBus.StartListeningEvent<PDSHostControlOpenPopupDialogEvent>(
                OnHostControlOpenPopupDialogEvent);
            CommonComponent.EventBus.StartListeningEvent<PDSHostControlClosePopupDialogEvent>(
                OnHostControlClosePopupDialogEvent);
            CommonComponent.EventBus.StartListeningEvent<PDSHostControlCheckHostCodeResultEvent>(
                OnCheckHostCodeResultEvent);

            CommonComponent.EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChanged);

            // The lifecycle manager may be absent, so the pause callback is registered only when
            // an instance exists; OnDisable makes the same check before unregistering.
            if (null != VRMeetingAppLifeCycleManager.instance)
                VRMeetingAppLifeCycleManager.instance.RegisterApplicationPauseCallback(
                    VRMeetingAppLifeCyclePriority.HostControlMenuController, OnApplicationPauseCallback);

            isOpened = true;
            CommonComponent.EventBus.TriggerEvent(new HostControlTelemetryOpenUiEvent());
        }

        /// <summary>
        /// Mirror of OnEnable: every subscription added there must be removed here with the same
        /// handler, or the bus keeps calling a disabled panel.
        /// </summary>
        private void OnDisable()
        {
            Debug.Log("[PDSPanelHostControlController::OnDisable]");

            CommonComponent.EventBus.StopListeningEvent<HostControlRequestUiShowLoadingEvent>(
                OnHostControlRequestUiShowLoadingEvent);
            CommonComponent.EventBus.StopListeningEvent<CreateAvatarEvent>(OnCreateAvatarEvent);
            CommonComponent.EventBus.StopListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            CommonComponent.EventBus.StopListeningEvent<HostControlUpdateUiRoomScaleBtnStatusEvent>(
                OnHostControlUpdateUiRoomScaleBtnStatusEvent);
            CommonComponent.EventBus.StopListeningEvent<HostControlUpdateUiIndUserEvent>(
                OnHostControlUpdateIndUserUiEvent);
            CommonComponent.EventBus.StopListeningEvent<RequestTeleportEnterSeatEvent>(OnTeleportEnterSeat);
            CommonComponent.EventBus.StopListeningEvent<RequestTeleportExitSeatEvent>(OnTeleportExitSeat);
            CommonComponent.EventBus.StopListeningEvent<HostControlRequestCloseHostControlMenuEvent>(
                OnHostControlRequestCloseHostControlMenuEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerUserIsHostChangeEvent>(
                OnVRMeetingMultiplayerUserIsHostChangeEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeAssignedCoHostEvent>(
                OnBeAssignedCoHostEvent);
            CommonComponent.EventBus.StopListeningEvent<VRMeetingMultiplayerHostControlBeUnAssignedCoHostEvent>(
                OnBeUnAssignedCoHostEvent);
            CommonComponent.EventBus.StopListeningEvent<ClearRoomCompleteEvent>(OnClearRoomComplete);

            CommonComponent.EventBus.StopListeningEvent<PDSHostControlOpenPopupDialogEvent>(
                OnHostControlOpenPopupDialogEvent);
            CommonComponent.EventBus.StopListeningEvent<PDSHostControlClosePopupDialogEvent>(
                OnHostControlClosePopupDialogEvent);
            CommonComponent.EventBus.StopListeningEvent<PDSHostControlCheckHostCodeResultEvent>(
                OnCheckHostCodeResultEvent);

            CommonComponent.EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChanged);

            if (null != VRMeetingAppLifeCycleManager.instance)
                VRMeetingAppLifeCycleManager.instance.UnregisterApplicationPauseCallback(
                    VRMeetingAppLifeCyclePriority.HostControlMenuController, OnApplicationPauseCallback);

            isOpened = false;
            CommonComponent.EventBus.TriggerEvent(new HostControlTelemetryCloseUiEvent());
        }

        /// <summary>
        /// One-time setup of the view from the local user's role. It requests status data and shows
        /// the loading blocker, which stays up until the status event arrives and calls
        /// ShowLoadingBlock(false).
        /// </summary>
        private void Start()
        {
            var currentUser = VRMeetingDataManager.instance.UsersData.Me;
            meIsHost = HostControlHelper.IsEnterpriseHost(currentUser);
            var meIsEnterpriseUser = HostControlHelper.IsEnterpriseUser(currentUser);
            isPersonalOffice = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonalOffice;
            Debug.Log($"[PDSPanelHostControlController::Start] meIsHost:{meIsHost} meIsEnterpriseUser: {meIsEnterpriseUser} " +
                      $"isPersonalOffice: {isPersonalOffice}");

            hostControlView.Initialize(currentUser, meIsHost, isPersonalOffice, OnLockBtnClick);
            // The host code button is shown only to a non-host enterprise user outside a personal
            // office; for example, a host sees no button, and neither does an enterprise user in a
            // personal office.
            hostControlView.SetHostCodeBtnActive(!meIsHost && meIsEnterpriseUser && !isPersonalOffice);

            hostControlView.UpdateSelfNameText();

            // Room capacity is read and shown only for hosts; non-hosts keep roomCapacityNum at 0,
            // and nothing else reads it for them.
            if (meIsHost)
            {
                roomCapacityNum = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.maxNumberCanJoin;
                Debug.Log($"[PDSPanelHostControlController::Start] maxNumberCanJoin:{roomCapacityNum}");
                hostControlView.UpdateRoomCapacityInfo(roomCapacityNum);
            }

            UpdateAllUserItem();

            // Asks for the room-wide status and the data of newly joined users. The status reply
            // is handled by OnHostControlUpdateUiRoomScaleBtnStatusEvent, which overwrites the
            // default false flags pushed to the view just below.
            CommonComponent.EventBus.TriggerEvent(new HostControlUiRequestStatusDataEvent());
            CommonComponent.EventBus.TriggerEvent(new HostControlUiRequestNewJoinRoomUserDataEvent());

            UpdatePartialLockBtnStatus();
            this.roomSettingController.Initialize(meIsHost);
            // Meeting minutes controls get host rights only outside a personal office, while room
            // settings get the plain host flag.
            this.meetingMinutesMenuController.Initialize(meIsHost && !isPersonalOffice);
            this.hostCodeDialogController.Initialize();

            // Done last so the blocker covers the panel while the requested status is pending.
            ShowLoadingBlock(true);
        }

        /// <summary>
        /// Publishes a request for per-user lock data; the answer arrives as
        /// HostControlUpdateUiIndUserEvent and is applied by OnHostControlUpdateIndUserUiEvent.
        /// </summary>
        private void RetrieveIndUserDataFromDevice()
        {
            Debug.Log("[HostControlMenuController][RetrieveIndUserDataFromDevice]");
            EventBus.TriggerEvent(new HostControlRetrieveIndUserDataEvent());
        }

        /// <summary>
        /// True only when all nine room-wide flags are set; isLockAll itself is not an input. For
        /// example, with everything locked except emoji this returns false, so the LockAll button
        /// shows unlocked.
        /// </summary>
        private bool IsAllRoomFunctionLock()
        {
            return isLockSnapshot && isLockTeamNote && isLockLaser && isLock3dDrawing && isLockEmoji &&
                   isMuteAll && isLockTeleportAll && isLockToSeatAll && isLockShareAll;
        }

        /// <summary>
        /// Adds a view item for each online user not already shown, then lets the view refresh its
        /// items. Existing items are never recreated, so calling this repeatedly is how joins and
        /// host changes are picked up without duplicates.
        /// </summary>
        private void UpdateAllUserItem()
        {
            // Per-user controls get enterprise-host rights only when the local user is host and
            // the room is not a personal office.
            var meIsEnterpriseHost = meIsHost && !isPersonalOffice;
            int size = VRMeetingDataManager.instance.UsersData.AllOnlineUsers.Length;
            Debug.Log($"[HostControlMenuController][UpdateAllUserItem] Number of Online users : {size}");
            for (int i = 0; i < size; i++)
            {
                User userData = VRMeetingDataManager.instance.UsersData.AllOnlineUsers[i];
                // Null entries in the online user array are logged and skipped rather than
                // stopping the loop.
                if (userData != null)
                {
                    string userId = userData.Profile.Id;
                    Debug.Log($"[HostControlMenuController][UpdateAllUserItem] Try to create user id : {userId}");
                    if (!hostControlView.HasUser(userId))
                        hostControlView.CreateUserItem(userData, OnUserLockBtnClick, meIsEnterpriseHost);
                    else
                        Debug.Log($"[HostControlMenuController][UpdateAllUserItem] user id : {userId}" +
                                  $" already existed in UI, no need to create it again");
                }
                else
                {
                    Debug.LogError($"[HostControlMenuController][UpdateAllUserItem] the user data is null," +
                                   $" i : {i}");
                }
            }

            hostControlView.UpdateAllUserItem();
        }

        /// <summary>
        /// Pushes the four user-wide flags (mic, teleport, share, to-seat) to the view through
        /// UpdateLockBtnStatus. Handlers call this after per-user changes and joins so those
        /// buttons match the room flags again.
        /// </summary>
        private void UpdatePartialLockBtnStatus()
        {
            hostControlView.UpdateLockBtnStatus(HostControlCommand.LockUseMic, isMuteAll);
            hostControlView.UpdateLockBtnStatus(HostControlCommand.LockTeleport, isLockTeleportAll);
            hostControlView.UpdateLockBtnStatus(HostControlCommand.LockShare, isLockShareAll);
            hostControlView.UpdateLockBtnStatus(HostControlCommand.LockToSeat, isLockToSeatAll);
        }

        /// <summary>
        /// Enables or disables every interactive part of the panel together. Lock buttons are
        /// enabled only for a host, so enabling the panel never hands lock controls to a non-host.
        /// </summary>
        private void SetHostControlPanelEnable(bool isEnable)
        {
            roomSettingController.SetBtnEnable(isEnable);
            meetingMinutesMenuController.SetBtnEnable(isEnable);
            hostControlView.SetScrollEnable(isEnable);
            hostControlView.SetLockButtonEnable(isEnable && meIsHost);
            hostControlView.SetHostCodeBtnEnable(isEnable);
        }

        /// <summary>
        /// Handles a per-user toggle in two passes. The first keeps the view's paired teleport and
        /// to-seat toggles consistent, and the second publishes the matching per-user events.
        /// </summary>
        private void OnUserLockBtnClick(string userId, HostControlCommand command, bool setLock)
        {
            Debug.Log($"[HostControlMenuController][OnUserLockBtnClick][Enter] id:{userId} command:{command} " +
                      $"setLock:{setLock}");
            switch (command)
            {
                // Unlocking teleport also forces the user's to-seat toggle off, because to-seat
                // needs teleport locked; locking teleport leaves to-seat as it is.
                case HostControlCommand.LockTeleport:
                    if (!setLock)
                    {
                        hostControlView.ForceUpdateAllIndividualLockStatus(userId, HostControlCommand.LockToSeat,
                            setLock);
                    }

                    break;
                // Locking to-seat forces the user's teleport toggle on; unlocking to-seat leaves
                // teleport locked.
                case HostControlCommand.LockToSeat:
                    if (setLock)
                    {
                        hostControlView.ForceUpdateAllIndividualLockStatus(userId, HostControlCommand.LockTeleport,
                            setLock);
                    }

                    break;
                case HostControlCommand.AssignCoHost:
                    break;
                case HostControlCommand.LockUseMic:
                    break;
                case HostControlCommand.LockShare:
                    break;
            }
            // Room-wide flags are not changed by a per-user click; this only redraws the four
            // user-wide buttons from them.
            UpdatePartialLockBtnStatus();

            switch (command)
            {
                case HostControlCommand.AssignCoHost:
                    AssignCoHost(userId, setLock);
                    break;
                case HostControlCommand.LockUseMic:
                    CommonComponent.EventBus.TriggerEvent(
                        new HostControlUiTriggerMuteSingleUsersEvent(userId, setLock));
                    break;
                // Mirrors the view rule above: when teleport is unlocked, a to-seat unlock event
                // for the same user follows the teleport event.
                case HostControlCommand.LockTeleport:
                    CommonComponent.EventBus.TriggerEvent(
                        new HostControlUiTriggerLockTeleportSingleUserEvent(userId, setLock));
                    if (!setLock)
                    {
                        CommonComponent.EventBus.TriggerEvent(
                            new HostControlUiTriggerLockToSeatSingleUserEvent(userId, false));
                    }

                    break;
                case HostControlCommand.LockShare:
                    CommonComponent.EventBus.TriggerEvent(
                        new HostControlUiTriggerLockShareSingleUserEvent(userId, setLock));
                    break;
                // When locking to-seat, the teleport lock event is published before the to-seat
                // event, so teleport is already locked when to-seat arrives.
                case HostControlCommand.LockToSeat:
                    if (setLock)
                    {
                        CommonComponent.EventBus.TriggerEvent(
                            new HostControlUiTriggerLockTeleportSingleUserEvent(userId, true));
                    }

                    CommonComponent.EventBus.TriggerEvent(
                        new HostControlUiTriggerLockToSeatSingleUserEvent(userId, setLock));
                    break;
            }

            Debug.Log($"[HostControlMenuController][OnUserLockBtnClick][Leave]");
        }
        
        /// <summary>
        /// Publishes either the assign or the unassign co-host event, then removes the user's item.
        /// A later UpdateAllUserItem call recreates it, because HasUser is then false.
        /// </summary>
        private void AssignCoHost(string userId, bool setHost)
        {
            if (setHost)
            {
                CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerAssignCoHostSingleUserEvent(userId));
            }
            else
            {
                CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerUnAssignCoHostSingleUserEvent(userId));
            }

            hostControlView.RemoveUserItem(userId);
        }

        /// <summary>
        /// Flips the room flag for the clicked command before calling its handler, so each handler
        /// reads the new value. Commands not listed here are ignored.
        /// </summary>
        private void OnLockBtnClick(HostControlCommand command)
        {
            switch (command)
            {
                case HostControlCommand.LockAll:
                    isLockAll = !isLockAll;
                    OnLockRoomAllButtonClick();
                    break;
                case HostControlCommand.LockLaser:
                    isLockLaser = !isLockLaser;
                    OnLockRoomLaserButtonClick();
                    break;
                case HostControlCommand.LockTeamNote:
                    isLockTeamNote = !isLockTeamNote;
                    OnLockRoomTeamNoteButtonClick();
                    break;
                case HostControlCommand.LockDrawing:
                    isLock3dDrawing = !isLock3dDrawing;
                    OnLockRoom3dDrawingButtonClick();
                    break;
                case HostControlCommand.LockCamera:
                    isLockSnapshot = !isLockSnapshot;
                    OnLockRoomSnapshotButtonClick();
                    break;
                case HostControlCommand.LockEmoji:
                    isLockEmoji = !isLockEmoji;
                    OnLockRoomEmojiButtonClick();
                    break;
                case HostControlCommand.LockUseMic:
                    isMuteAll = !isMuteAll;
                    OnMuteAllUsersButtonClick();
                    break;
                case HostControlCommand.LockTeleport:
                    isLockTeleportAll = !isLockTeleportAll;
                    OnLockAllUsersTeleportButtonClick();
                    break;
                case HostControlCommand.LockShare:
                    isLockShareAll = !isLockShareAll;
                    OnLockAllUsersShareButtonClick();
                    break;
                case HostControlCommand.LockToSeat:
                    isLockToSeatAll = !isLockToSeatAll;
                    OnLockAllUsersToSeatButtonClick();
                    break;
            }
        }

        /// <summary>
        /// Copies isLockAll onto all nine room flags and redraws every button. The five room
        /// features go out in a single LockRoomAll event, while the four user-wide locks are sent
        /// by the coroutine one frame apart. Telemetry is sent only when locking.
        /// </summary>
        private void OnLockRoomAllButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockRoomAllButtonClick] isLockAll : {isLockAll}");

            isLock3dDrawing = isLockAll;
            isLockLaser = isLockAll;
            isLockTeamNote = isLockAll;
            isLockSnapshot = isLockAll;
            isLockEmoji = isLockAll;

            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockAll, isLockAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockDrawing, isLock3dDrawing);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockLaser, isLockLaser);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockTeamNote, isLockTeamNote);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockCamera, isLockSnapshot);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockEmoji, isLockEmoji);

            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomAllEvent(isLockAll));

            // The user-wide flags are set after the room-all event is published, and their events
            // follow through the coroutine on later frames.
            isMuteAll = isLockAll;
            isLockTeleportAll = isLockAll;
            //  force seat require force lock the teleport
            isLockToSeatAll = isLockAll;
            isLockShareAll = isLockAll;

            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockUseMic, isMuteAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockTeleport, isLockTeleportAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockToSeat, isLockToSeatAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockShare, isLockShareAll);

            StartCoroutine(CoroutineTriggerLockAllEvent());

            if (isLockAll)
            {
                SendHostControlLockTelemetryEvent(HostControlCommand.LockAll);
            }

            Debug.Log($"[HostControlMenuController][OnLockRoomAllButtonClick][Leave]");
        }

        /// <summary>
        /// Waits one frame before each of the four user-wide events, so teleport, to-seat, mute and
        /// share go out on frames 1, 2, 3 and 4 after the click. Each event reads the field at send
        /// time, so a change in between is what gets sent.
        /// </summary>
        private IEnumerator CoroutineTriggerLockAllEvent()
        {
            yield return null;
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockTeleportAllUsersEvent(isLockTeleportAll));
            yield return null;
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockToSeatAllUsersEvent(isLockToSeatAll));
            yield return null;
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerMuteAllUsersEvent(isMuteAll));
            yield return null;
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockShareAllUsersEvent(isLockShareAll));
        }

        /// <summary>
        /// The handlers from here to OnLockAllUsersShareButtonClick follow one pattern: recompute
        /// isLockAll, redraw LockAll and the clicked button, publish the room event for the new
        /// value, and send telemetry only when the feature became locked.
        /// </summary>
        private void OnLockRoomLaserButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockRoomLaserButtonClick][Enter]");
            isLockAll = IsAllRoomFunctionLock();
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockAll, isLockAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockLaser, isLockLaser);

            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomLaserEvent(isLockLaser));

            if (isLockLaser)
            {
                SendHostControlLockTelemetryEvent(HostControlCommand.LockLaser);
            }

            Debug.Log($"[HostControlMenuController][OnLockRoomLaserButtonClick][Leave]");
        }

        private void OnLockRoomTeamNoteButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockRoomTeamNoteButtonClick][Enter]");
            isLockAll = IsAllRoomFunctionLock();
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockAll, isLockAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockTeamNote, isLockTeamNote);

            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomTeamNoteEvent(isLockTeamNote));
            if (isLockTeamNote)
            {
                SendHostControlLockTelemetryEvent(HostControlCommand.LockTeamNote);
            }

            Debug.Log($"[HostControlMenuController][OnLockRoomTeamNoteButtonClick][Leave]");
        }

        private void OnLockRoom3dDrawingButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockRoom3dDrawingButtonClick][Enter]");
            isLockAll = IsAllRoomFunctionLock();
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockAll, isLockAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockDrawing, isLock3dDrawing);

            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoom3dDrawingEvent(isLock3dDrawing));
            if (isLock3dDrawing)
            {
                SendHostControlLockTelemetryEvent(HostControlCommand.LockDrawing);
            }

            Debug.Log($"[HostControlMenuController][OnLockRoom3dDrawingButtonClick][Leave]");
        }

        private void OnLockRoomSnapshotButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockRoomSnapshotButtonClick][Enter]");
            isLockAll = IsAllRoomFunctionLock();
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockAll, isLockAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockCamera, isLockSnapshot);

            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockSnapshotEvent(isLockSnapshot));

            if (isLockSnapshot)
            {
                SendHostControlLockTelemetryEvent(HostControlCommand.LockCamera);
            }

            Debug.Log($"[HostControlMenuController][OnLockRoomSnapshotButtonClick][Leave]");
        }

        private void OnLockRoomEmojiButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockRoomEmojiButtonClick][Enter]");
            isLockAll = IsAllRoomFunctionLock();
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockAll, isLockAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockEmoji, isLockEmoji);

            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomEmojiEvent(isLockEmoji));

            if (isLockEmoji)
            {
                SendHostControlLockTelemetryEvent(HostControlCommand.LockEmoji);
            }

            Debug.Log($"[HostControlMenuController][OnLockRoomEmojiButtonClick][Leave]");
        }

        private void OnMuteAllUsersButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnMuteAllUsersButtonClick][Enter]");
            isLockAll = IsAllRoomFunctionLock();
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockAll, isLockAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockUseMic, isMuteAll);
            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerMuteAllUsersEvent(isMuteAll));

            if (isMuteAll)
            {
                SendHostControlLockTelemetryEvent(HostControlCommand.LockUseMic);
            }

            Debug.Log($"[HostControlMenuController][OnMuteAllUsersButtonClick][Leave]");
        }

        /// <summary>
        /// Unlocking teleport for everyone also clears the room to-seat flag before isLockAll is
        /// recomputed. The to-seat unlock event is then sent after the teleport event; locking
        /// teleport does not touch to-seat.
        /// </summary>
        private void OnLockAllUsersTeleportButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockAllUsersTeleportButtonClick][Enter]");
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockTeleport, isLockTeleportAll);
            if (!isLockTeleportAll)
            {
                isLockToSeatAll = false;
                hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockToSeat, isLockToSeatAll);
            }

            isLockAll = IsAllRoomFunctionLock();
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockAll, isLockAll);

            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockTeleportAllUsersEvent(isLockTeleportAll));

            if (!isLockTeleportAll)
            {
                CommonComponent.EventBus.TriggerEvent(
                    new HostControlUiTriggerLockToSeatAllUsersEvent(isLockToSeatAll));
            }

            if (isLockTeleportAll)
            {
                SendHostControlLockTelemetryEvent(HostControlCommand.LockTeleport);
            }

            Debug.Log($"[HostControlMenuController][OnLockAllUsersTeleportButtonClick][Leave]");
        }

        private void OnLockAllUsersShareButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockAllUsersShareButtonClick][Enter]");
            isLockAll = IsAllRoomFunctionLock();
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockAll, isLockAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockShare, isLockShareAll);

            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockShareAllUsersEvent(isLockShareAll));

            if (isLockShareAll)
            {
                SendHostControlLockTelemetryEvent(HostControlCommand.LockShare);
            }

            Debug.Log($"[HostControlMenuController][OnLockAllUsersShareButtonClick][Leave]");
        }

        /// <summary>
        /// Locking to-seat for everyone forces teleport on, and the teleport lock event is
        /// published before the to-seat event. Unlocking to-seat leaves teleport locked and sends
        /// only the to-seat event.
        /// </summary>
        private void OnLockAllUsersToSeatButtonClick()
        {
            Debug.Log($"[HostControlMenuController][OnLockAllUsersToSeatButtonClick][Enter]");
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockToSeat, isLockToSeatAll);
            if (isLockToSeatAll)
            {
                isLockTeleportAll = true;
                hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockTeleport, isLockTeleportAll);
            }

            isLockAll = IsAllRoomFunctionLock();
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockAll, isLockAll);
            if (isLockToSeatAll)
            {
                CommonComponent.EventBus.TriggerEvent(
                    new HostControlUiTriggerLockTeleportAllUsersEvent(isLockTeleportAll));
            }

            CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockToSeatAllUsersEvent(isLockToSeatAll));
            if (isLockToSeatAll)
            {
                SendHostControlLockTelemetryEvent(HostControlCommand.LockToSeat);
            }

            Debug.Log($"[HostControlMenuController][OnLockAllUsersToSeatButtonClick][Leave]");
        }

        /// <summary>
        /// Every close path in this controller goes through here. It publishes
        /// PDSOpenHostControlPanelEvent with the right hand and this GameObject, then a close event
        /// for the host control panel type, always in that order.
        /// </summary>
        public void OnCloseBtnPressUp()
        {
            Debug.Log("[PDSPanelHostControlController][OnCloseBtnPressUp]");
            CommonComponent.EventBus.TriggerEvent(new PDSOpenHostControlPanelEvent(Hand.RIGHT, this.gameObject));
            CommonComponent.EventBus.TriggerEvent(new PDSClosePanelEvent(PDSClosePanelEvent.PanelType.HostControlPanel));
        }

        /// <summary>
        /// Hiding is refused while any command in waitRequestList is still pending: the pending
        /// commands are logged and the blocker stays up. Showing always goes through, and the rest
        /// of the panel is disabled while the blocker is visible.
        /// </summary>
        private void ShowLoadingBlock(bool isShow)
        {
            if (waitRequestList.Count > 0 && !isShow)
            {
                var message = string.Empty;
                foreach (var command in waitRequestList)
                {
                    message += command + ",";
                }

                Debug.LogError(
                    $"[PDSPanelHostControlController] Waiting for response from server: {message}");
                return;
            }

            hostControlView.SetBlockerActive(isShow, true);
            SetHostControlPanelEnable(!isShow);
        }

        /// <summary>
        /// Keeps one entry per pending command and hides the blocker only when the list becomes
        /// empty. For example, show LockUseMic, then show LockShare, then hide LockUseMic:
        /// LockShare still pends, so the blocker stays until LockShare is hidden too. None is
        /// ignored.
        /// </summary>
        private void OnHostControlRequestUiShowLoadingEvent(HostControlRequestUiShowLoadingEvent inEvent)
        {
            if (inEvent.command == HostControlCommand.None)
            {
                return;
            }

            if (inEvent.show)
            {
                // Duplicate show requests for the same command are not stored twice, so a single
                // hide clears that command.
                if (!waitRequestList.Contains(inEvent.command))
                {
                    waitRequestList.Add(inEvent.command);
                }

                ShowLoadingBlock(true);
            }
            else
            {
                if (waitRequestList.Contains(inEvent.command))
                {
                    waitRequestList.Remove(inEvent.command);
                }

                if (waitRequestList.Count <= 0)
                {
                    ShowLoadingBlock(false);
                }
            }
        }

        /// <summary>
        /// Only remote avatars count as joins here. The user list is rebuilt, per-user data is
        /// requested, room-wide locks are applied to the new user, and then the user-wide buttons
        /// are redrawn.
        /// </summary>
        private void OnCreateAvatarEvent(CreateAvatarEvent inEvent)
        {
            if (inEvent.isLocal)
                return;

            string userId = inEvent.avatarController.UserId;
            Debug.Log("[HostControlMenuController][OnCreateAvatarEvent][Enter] User joined room, id : " +
                      userId);
            UpdateAllUserItem();
            RetrieveIndUserDataFromDevice();
            UpdateIndividUserStatus(userId);
            UpdatePartialLockBtnStatus();
            Debug.Log("[HostControlMenuController][OnCreateAvatarEvent][Leave]");
        }

        /// <summary>
        /// Rebuilds the list through UpdateAllUserItem and redraws the user-wide buttons; the
        /// leaving user's id is used only for logging.
        /// </summary>
        private void OnOtherPlayerLeftRoom(OtherPlayerLeftRoomEvent inEvent)
        {
            Debug.Log("[HostControlMenuController][OnOtherPlayerLeftRoom][Enter] User lefted room, id : " +
                      inEvent.user.Profile.Id);
            UpdateAllUserItem();
            UpdatePartialLockBtnStatus();
            Debug.Log("[HostControlMenuController][OnOtherPlayerLeftRoom][Leave]");
        }

        /// <summary>
        /// The status reply requested in Start and on resume. It overwrites all nine room flags,
        /// derives isLockAll, redraws every button, requests per-user data, and then tries to lift
        /// the loading blocker, which stays if other commands are still pending.
        /// </summary>
        private void OnHostControlUpdateUiRoomScaleBtnStatusEvent(HostControlUpdateUiRoomScaleBtnStatusEvent inEvent)
        {
            Debug.Log("[HostControlMenuController][OnHostControlUpdateUiRoomScaleBtnStatusEvent] inEvent.statusData" +
                      " : " + inEvent.statusData);
            isLock3dDrawing = inEvent.statusData.IsRoom3dDrawingLock;
            isLockLaser = inEvent.statusData.IsRoomLaserPenLock;
            isLockTeamNote = inEvent.statusData.IsRoomTeamNoteLock;
            isLockSnapshot = inEvent.statusData.IsRoomSnapshotLock;
            isLockEmoji = inEvent.statusData.IsRoomEmojiLock;
            isMuteAll = inEvent.statusData.IsRoomMute;
            isLockTeleportAll = inEvent.statusData.IsRoomTeleportLock;
            isLockShareAll = inEvent.statusData.IsRoomShareLock;
            isLockToSeatAll = inEvent.statusData.IsRoomForceSeat;
            isLockAll = IsAllRoomFunctionLock();

            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockDrawing, isLock3dDrawing);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockLaser, isLockLaser);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockTeamNote, isLockTeamNote);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockCamera, isLockSnapshot);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockEmoji, isLockEmoji);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockUseMic, isMuteAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockTeleport, isLockTeleportAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockShare, isLockShareAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockToSeat, isLockToSeatAll);
            hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockAll, isLockAll);
            RetrieveIndUserDataFromDevice();
            ShowLoadingBlock(false);
        }

        /// <summary>
        /// Hands the per-user lock data straight to the view; this controller keeps no per-user
        /// state of its own.
        /// </summary>
        private void OnHostControlUpdateIndUserUiEvent(HostControlUpdateUiIndUserEvent inEvent)
        {
            Debug.Log("[HostControlMenuController][OnHostControlUpdateIndUserUiEvent]");
            hostControlView.UpdateIndividualUsersView(inEvent.individualUsersData);
        }

        /// <summary>
        /// Entering a seat closes the panel when it is open; if it is not open, an error is logged
        /// and nothing is closed. The exit handler below behaves the same way.
        /// </summary>
        private void OnTeleportEnterSeat(RequestTeleportEnterSeatEvent inEvent)
        {
            Debug.Log("[HostControlMenuController][OnTeleportEnterSeat][Enter]");

            if (isOpened)
            {
                OnCloseBtnPressUp();
            }
            else
            {
                Debug.LogError(
                    $"[HostControlMenuController][OnTeleportEnterSeat] The UI is not opened, but called close");
            }

            Debug.Log("[HostControlMenuController][OnTeleportEnterSeat][Leave]");
        }

        private void OnTeleportExitSeat(RequestTeleportExitSeatEvent inEvent)
        {
            Debug.Log("[HostControlMenuController][OnTeleportExitSeat][Enter]");

            if (isOpened)
            {
                OnCloseBtnPressUp();
            }
            else
            {
                Debug.LogError(
                    $"[HostControlMenuController][OnTeleportExitSeat] The UI is not opened, but called close");
            }

            Debug.Log("[HostControlMenuController][OnTeleportExitSeat][Leave]");
        }

        /// <summary>
        /// Closes on an external request, following the same isOpened rule as the seat handlers.
        /// </summary>
        private void OnHostControlRequestCloseHostControlMenuEvent(HostControlRequestCloseHostControlMenuEvent inEvent)
        {
            Debug.Log("[HostControlMenuController][OnHostControlRequestCloseHostControlMenuEvent]");
            if (isOpened)
            {
                OnCloseBtnPressUp();
            }
            else
            {
                Debug.LogError(
                    $"[HostControlMenuController][OnHostControlRequestCloseHostControlMenuEvent] The UI is not" +
                    " opened, but called close");
            }
        }

        /// <summary>
        /// The sender's item is removed and then recreated by UpdateAllUserItem, so it is rebuilt
        /// with current data. When the sender is no longer host, room-wide locks are reapplied to
        /// them and the user-wide buttons are redrawn.
        /// </summary>
        private void OnVRMeetingMultiplayerUserIsHostChangeEvent(VRMeetingMultiplayerUserIsHostChangeEvent inEvent)
        {
            Debug.Log(
                $"[HostControlMenuController][OnVRMeetingMultiplayerUserIsHostChangeEvent] " +
                $"senderPlayerId : {inEvent.senderPlayerId}, isHost : {inEvent.isHost}");
            var currentUserId = inEvent.senderPlayerId;
            if (hostControlView.HasUser(currentUserId))
            {
                hostControlView.RemoveUserItem(currentUserId);
            }

            UpdateAllUserItem();

            if (!inEvent.isHost)
            {
                UpdateIndividUserStatus(currentUserId);
                UpdatePartialLockBtnStatus();
            }
        }

        /// <summary>
        /// Being made co-host closes the panel if it is open; no other state changes here.
        /// </summary>
        private void OnBeAssignedCoHostEvent(VRMeetingMultiplayerHostControlBeAssignedCoHostEvent inEvent)
        {
            Debug.Log($"[HostControlMenuController][OnBeAssignedCoHostEvent] " +
                      $"senderPlayerId : {inEvent.senderPlayerId}");
            if (isOpened)
            {
                OnCloseBtnPressUp();
            }
            else
            {
                Debug.LogError(
                    $"[HostControlMenuController][OnBeAssignedCoHostEvent] The UI is not opened, but called" +
                    " close");
            }
        }

        /// <summary>
        /// The room settings and minutes controllers are told about the lost co-host role before
        /// the panel is closed.
        /// </summary>
        private void OnBeUnAssignedCoHostEvent(VRMeetingMultiplayerHostControlBeUnAssignedCoHostEvent inEvent)
        {
            Debug.Log(
                $"[HostControlMenuController][OnBeUnAssignedCoHostEvent] senderPlayerId : {inEvent.senderPlayerId}");
            roomSettingController.UnAssignedCoHost();
            meetingMinutesMenuController.UnAssignedCoHost();
            if (isOpened)
            {
                OnCloseBtnPressUp();
            }
            else
            {
                Debug.LogWarning($"[HostControlMenuController][OnBeAssignedCoHostEvent] The UI is not opened, but called" +
                      $" close");
            }
        }

        /// <summary>
        /// After a room clear everything is unlocked. If all was locked, OnLockRoomAllButtonClick
        /// is reused with isLockAll false to reset and publish every flag. Otherwise the coroutine
        /// unlocks and publishes only what was locked.
        /// </summary>
        private void OnClearRoomComplete(ClearRoomCompleteEvent inEvent)
        {
            if (isLockAll)
            {
                isLockAll = false;
                OnLockRoomAllButtonClick();
            }
            else
            {
                StartCoroutine(CoroutineTriggerUnlockAllEvent());
            }
        }

        /// <summary>
        /// All flag and button changes happen before the first yield, so they take effect within
        /// the StartCoroutine call itself. Afterwards one unlock event per previously locked item
        /// is sent, each on its own frame. If nothing was locked, no events are sent.
        /// </summary>
        private IEnumerator CoroutineTriggerUnlockAllEvent()
        {
            var tempLock3dDrawing = isLock3dDrawing;
            if (tempLock3dDrawing)
            {
                isLock3dDrawing = false;
                hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockDrawing, isLock3dDrawing);
            }

            var tempLockLaser = isLockLaser;
            if (tempLockLaser)
            {
                isLockLaser = false;
                hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockLaser, isLockLaser);
            }

            var tempLockNote = isLockTeamNote;
            if (tempLockNote)
            {
                isLockTeamNote = false;
                hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockTeamNote, isLockTeamNote);
            }

            var tempLockCamera = isLockSnapshot;
            if (tempLockCamera)
            {
                isLockSnapshot = false;
                hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockCamera, isLockSnapshot);
            }

            var tempLockEmoji = isLockEmoji;
            if (tempLockEmoji)
            {
                isLockEmoji = false;
                hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockEmoji, isLockEmoji);
            }

            //  Unlocked "user lock" in clear room, must have at least one user has been locked
            var tempLockTeleport = isLockTeleportAll ||
                                   hostControlView.GetUserCountByLockStatus(HostControlCommand.LockTeleport) > 0;
            var tempLockToSeat = isLockToSeatAll ||
                                 hostControlView.GetUserCountByLockStatus(HostControlCommand.LockToSeat) > 0;
            var tempLockMic = isMuteAll ||
                              hostControlView.GetUserCountByLockStatus(HostControlCommand.LockUseMic) > 0;
            var tempLockShare = isLockShareAll ||
                                hostControlView.GetUserCountByLockStatus(HostControlCommand.LockShare) > 0;

            if (tempLockTeleport)
            {
                isLockTeleportAll = false;
                hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockTeleport, isLockTeleportAll);
            }

            if (tempLockToSeat)
            {
                isLockToSeatAll = false;
                hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockToSeat, isLockToSeatAll);
            }

            if (tempLockMic)
            {
                isMuteAll = false;
                hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockUseMic, isMuteAll);
            }

            if (tempLockShare)
            {
                isLockShareAll = false;
                hostControlView.UpdateRoomLockBtnStatus(HostControlCommand.LockShare, isLockShareAll);
            }

            // The temp values captured before clearing decide which events are sent; the fields
            // themselves are already false, so every event carries an unlock.
            if (tempLock3dDrawing)
            {
                yield return null;
                CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoom3dDrawingEvent(isLock3dDrawing));
            }

            if (tempLockLaser)
            {
                yield return null;
                CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomLaserEvent(isLockLaser));
            }

            if (tempLockNote)
            {
                yield return null;
                CommonComponent.EventBus.TriggerEvent(
                    new HostControlUiTriggerLockRoomTeamNoteEvent(isLockTeamNote));
            }

            if (tempLockCamera)
            {
                yield return null;
                CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockSnapshotEvent(isLockSnapshot));
            }

            if (tempLockEmoji)
            {
                yield return null;
                CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockRoomEmojiEvent(isLockEmoji));
            }

            if (tempLockTeleport)
            {
                yield return null;
                CommonComponent.EventBus.TriggerEvent(
                    new HostControlUiTriggerLockTeleportAllUsersEvent(isLockTeleportAll));
            }

            if (tempLockToSeat)
            {
                yield return null;
                CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerLockToSeatAllUsersEvent(isLockToSeatAll));
            }

            if (tempLockMic)
            {
                yield return null;
                CommonComponent.EventBus.TriggerEvent(new HostControlUiTriggerMuteAllUsersEvent(isMuteAll));
            }

            if (tempLockShare)
            {
                yield return null;
                CommonComponent.EventBus.TriggerEvent(
                    new HostControlUiTriggerLockShareAllUsersEvent(isLockShareAll));
            }
        }

        /// <summary>
        /// Runs only on resume. It repeats the Start refresh: rebuild the user list, request
        /// per-user, status and new-join data, and show the blocker until the status reply lifts
        /// it.
        /// </summary>
        private void OnApplicationPauseCallback(bool inPause)
        {
            Debug.Log($"[HostControlMenuController][OnApplicationPauseCallback] inPause : {inPause}");
            if (!inPause)
            {
                Debug.Log($"[HostControlMenuController][OnApplicationPauseCallback] refresh the UI");
                UpdateAllUserItem();
                RetrieveIndUserDataFromDevice();
                CommonComponent.EventBus.TriggerEvent(new HostControlUiRequestStatusDataEvent());
                ShowLoadingBlock(true);
                CommonComponent.EventBus.TriggerEvent(new HostControlUiRequestNewJoinRoomUserDataEvent());
                UpdatePartialLockBtnStatus();
            }
        }

        /// <summary>
        /// A popup dialog disables the panel's controls, and the close event below enables them
        /// again, still keeping lock buttons host-only.
        /// </summary>
        private void OnHostControlOpenPopupDialogEvent(PDSHostControlOpenPopupDialogEvent inEvent)
        {
            SetHostControlPanelEnable(false);
        }

        private void OnHostControlClosePopupDialogEvent(PDSHostControlClosePopupDialogEvent inEvent)
        {
            SetHostControlPanelEnable(true);
        }

        /// <summary>
        /// Forwards the validity result for the entered host code to the dialog controller.
        /// </summary>
        private void OnCheckHostCodeResultEvent(PDSHostControlCheckHostCodeResultEvent inEvent)
        {
            hostCodeDialogController.CheckHostCodeValidResult(inEvent.isValid);
        }

        /// <summary>
        /// Only a language change is handled. It redraws the self-name text and, for hosts, the
        /// capacity text stored in Start.
        /// </summary>
        private void OnPDSSettingsChanged(PDSSettingsChangedEvent theEvent)
        {
            if (theEvent.settingItemId == SettingsItemId.Language)
            {
                hostControlView.UpdateSelfNameText();
                if (meIsHost)
                {
                    hostControlView.UpdateRoomCapacityInfo(roomCapacityNum);
                }
            }
        }

        /// <summary>
        /// Forces each of the four per-user locks on for this user when the room-wide flag is set
        /// or the view already reports the user locked. It never unlocks, so a room flag that is
        /// off leaves existing per-user locks in place.
        /// </summary>
        private void UpdateIndividUserStatus(string userId)
        {
            if (isMuteAll || hostControlView.CheckUserLockStatus(userId, HostControlCommand.LockUseMic))
            {
                hostControlView.ForceUpdateAllIndividualLockStatus(userId, HostControlCommand.LockUseMic, true);
            }

            if (isLockShareAll || hostControlView.CheckUserLockStatus(userId, HostControlCommand.LockShare))
            {
                hostControlView.ForceUpdateAllIndividualLockStatus(userId, HostControlCommand.LockShare, true);
            }

            if (isLockTeleportAll || hostControlView.CheckUserLockStatus(userId, HostControlCommand.LockTeleport))
            {
                hostControlView.ForceUpdateAllIndividualLockStatus(userId, HostControlCommand.LockTeleport, true);
            }

            if (isLockToSeatAll || hostControlView.CheckUserLockStatus(userId, HostControlCommand.LockToSeat))
            {
                hostControlView.ForceUpdateAllIndividualLockStatus(userId, HostControlCommand.LockToSeat, true);
            }
        }

        /// <summary>
        /// Turns a lock command into its telemetry label and sends it with an empty second
        /// argument. The callers use it only when something becomes locked, and unsupported
        /// commands are logged and send nothing.
        /// </summary>
        private void SendHostControlLockTelemetryEvent(HostControlCommand hostControlCommand)
        {
            string actionCommand;
            switch (hostControlCommand)
            {
                case HostControlCommand.LockAll:
                    actionCommand = "Lock all";
                    break;
                case HostControlCommand.LockCamera:
                    actionCommand = "Lock camera";
                    break;
                case HostControlCommand.LockDrawing:
                    actionCommand = "Lock pen";
                    break;
                case HostControlCommand.LockEmoji:
                    actionCommand = "Lock emoji";
                    break;
                case HostControlCommand.LockLaser:
                    actionCommand = "Lock laser pointer";
                    break;
                case HostControlCommand.LockShare:
                    actionCommand = "Disable share";
                    break;
                case HostControlCommand.LockTeamNote:
                    actionCommand = "Lock team note";
                    break;
                case HostControlCommand.LockTeleport:
                    actionCommand = "Disable teleport";
                    break;
                case HostControlCommand.LockToSeat:
                    actionCommand = "Lock to seat";
                    break;
                case HostControlCommand.LockUseMic:
                    actionCommand = "Mute room";
                    break;
                default:
                    Debug.LogError($"UnSupport lock command:{hostControlCommand}");
                    return;
            }

            CommonComponent.EventBus.TriggerEvent(new TelemetryHostControlEvent(actionCommand, string.Empty));
        }

        /// <summary>
        /// Commands awaiting a hide-loading response; the initializer runs when the object is
        /// constructed, so the list exists before any handler uses it despite being declared last.
        /// </summary>
        private List<HostControlCommand> waitRequestList = new List<HostControlCommand>();
    }
}
