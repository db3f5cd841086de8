/*
 * Runs the personal office's join and presence flow through the owner handler rtmImpl. Incoming
 * join requests are shown one at a time in a single request menu, and later requests wait in a
 * FIFO queue. Accept and deny answers go back through the handler, which also keeps the owner
 * channel's max-users, current-users and owner-status attributes up to date. Players who drop get
 * a grace deadline that a coroutine checks. App pauses are timed: long suspends end the session,
 * and short ones schedule a delayed check of owner presence or of the accepted list. OnDisable
 * resets all of this state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommonComponent;
using UnityEngine;
using VRMeeting.Dialog;
using VRMeeting.Events;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.PersonalOffice;
using VRMeeting.Menu.UserRole;
using VRMeeting.Multiplayer;
using VRMeeting.Users;
using TelemetryEvents = VRMeeting.Events.TelemetryEvents;

namespace VRMeeting.UserRole
{
    public class UserRoleDevice : MonoBehaviour
    {
        /// <summary>
        /// Spawned as the request menu in VR mode, and as a fallback in viewer mode; without it,
        /// requests are logged and never shown.
        /// </summary>
        [SerializeField] private GameObject requestToJoinMenuPrefab;
        /// <summary>
        /// Delivers invites, cancels and failures and receives accept, deny and attribute calls; it
        /// must be assigned before OnEnable, which uses it straight away.
        /// </summary>
        [SerializeField] private UserRoleRtmOwnerHandler rtmImpl;

        /// <summary>
        /// The one menu reused for every request. It is created on the first request and tested
        /// through a UnityEngine.Object cast, so a destroyed menu counts as missing.
        /// </summary>
        private IRequestToJoinMenuController requestToJoinMenuController;

        private class DisconnectedUser
        {
            /// <summary>
            /// Deadline in Time.realtimeSinceStartup seconds; after it passes, the user is treated
            /// as gone.
            /// </summary>
            public float expectedTimeoutTime;
            public User user;
        }

        /// <summary>
        /// A request waiting while the menu shows someone else; it keeps everything ShowMenu needs
        /// later.
        /// </summary>
        private class WaitForAcceptUser
        {
            public string userId;
            public string userName;
            public int avatarIndex;
            public long avatarId;
        }

        /// <summary>
        /// FIFO queue: the oldest entry is shown next. Each user id appears at most once, because a
        /// repeated request updates the existing entry.
        /// </summary>
        private List<WaitForAcceptUser> requestToJoinUserList = new List<WaitForAcceptUser>();
        private object listLock = new object();

        /// <summary>
        /// All three are in seconds: the pause length that ends a session, the grace period after a
        /// player leaves, and the delay before the check after resuming.
        /// </summary>
        private float pauseTimeOut = 60f;
        private float disconnectWaitTimeout = 60f;
        private float afterResumeRoutineTimeout = 60f;

        private float startPauseTime;

        /// <summary>
        /// Non-null exactly while the grace watchdog runs, so a second departure does not start
        /// another copy.
        /// </summary>
        private IEnumerator userLeftTimeoutHandlerCoroutine = null;

        /// <summary>
        /// Players who left and are still inside their grace period, keyed by profile id.
        /// </summary>
        private Dictionary<string, DisconnectedUser> disconnectedUserDictionary = new Dictionary<string, DisconnectedUser>();

        /// <summary>
        /// Maps the id a join request carries to the session user id that the multiplayer manager
        /// tracks as accepted. Invites fill it, and cancels or failures empty it.
        /// </summary>
        private Dictionary<string, string> viveportIdToSessionUserIdDictionary = new Dictionary<string, string>();

#region Unity event functions

        /// <summary>
        /// Each subscription here is undone in OnDisable. The last call publishes the room's max
        /// user count from the current room data, so that data must be loaded before this component
        /// is enabled.
        /// </summary>
        private void OnEnable()
        {
            EventBus.StartListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            EventBus.StartListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
            EventBus.StartListeningEvent<PlayerBeForcedLeaveRoomEvent>(OnPlayerBeForcedLeaveRoom);
            EventBus.StartListeningEvent<Events.ViewerMode.ViewerModeReturnOfficeRequestJoinMenuEvent>(OnViewerModeReturnOfficeRequestJoinMenuEvent);
            EventBus.StartListeningEvent<PersonalOfficeOwnerStatusChangedEvent>(OnPersonalOfficeOwnerStatusChanged);

            VRMeetingAppLifeCycleManager.instance.RegisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.UserRoleDevice, this.UserRoleOnApplicationPause);
            rtmImpl.OnUserInvited += OnUserInvited;
            rtmImpl.OnUserInvitedCancel += OnUserInvitedCancel;
            rtmImpl.OnUserInvitedFail += OnUserInvitedFail;

            rtmImpl.SetOwnerAttribute(UserRoleRtmOwnerHandler.OwnerChannelAttributes.MaxUsers,
                VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.maxNumberCanJoin.ToString());
        }

        private void OnDisable()
        {
            // Pending checks after resuming are cancelled first so that none fire once the
            // component is off; these strings must match the method names exactly.
            CancelInvoke("OwnerRoutineAfterResume");
            CancelInvoke("GuestRoutineAfterResume");

            rtmImpl.OnUserInvited -= OnUserInvited;
            rtmImpl.OnUserInvitedCancel -= OnUserInvitedCancel;
            rtmImpl.OnUserInvitedFail -= OnUserInvitedFail;

            // Stopping the watchdog and clearing the queue and both maps means a later OnEnable
            // starts with no old requests or deadlines.
            if (userLeftTimeoutHandlerCoroutine != null)
            {
                StopCoroutine(userLeftTimeoutHandlerCoroutine);
                userLeftTimeoutHandlerCoroutine = null;
            }
            requestToJoinUserList.Clear();
            disconnectedUserDictionary.Clear();
            viveportIdToSessionUserIdDictionary.Clear();

            {
                EventBus.StopListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
                EventBus.StopListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
                EventBus.StopListeningEvent<PlayerBeForcedLeaveRoomEvent>(OnPlayerBeForcedLeaveRoom);
                EventBus.StopListeningEvent<Events.ViewerMode.ViewerModeReturnOfficeRequestJoinMenuEvent>(OnViewerModeReturnOfficeRequestJoinMenuEvent);
                EventBus.StopListeningEvent<PersonalOfficeOwnerStatusChangedEvent>(OnPersonalOfficeOwnerStatusChanged);

                // The lifecycle manager is checked for null because it may already be gone when
                // this object is disabled.
                if (null != VRMeetingAppLifeCycleManager.instance)
                    VRMeetingAppLifeCycleManager.instance.UnregisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.UserRoleDevice, this.UserRoleOnApplicationPause);
            }
        }
#endregion
        /// <summary>
        /// In viewer mode, this raises a retrieve event and reads tempMenuController right after
        /// it, so only a reply delivered during that trigger is used; otherwise the VR prefab is
        /// spawned. The taken controller is cleared from the field so it is never handed out twice.
        /// </summary>
        private IRequestToJoinMenuController GenerateRequestToJoinMenuController()
        {
            IRequestToJoinMenuController controller = null;
            if (CommonComponent.VRSystem.instance.IsNonVRMode)
            {
                EventBus.TriggerEvent(new Events.ViewerMode.ViewerModeRetrieveOfficeRequestJoinMenuEvent());
                if ((tempMenuController as UnityEngine.Object) != null)
                {
                    controller = tempMenuController;
                    tempMenuController = null;
                }
                else
                {
                    Debug.LogError("[UserRoleDevice][GenerateRequestToJoinMenuController] Can't find viewer prefab. Spawn VR menu as alternative");
                    controller = Instantiate(requestToJoinMenuPrefab).GetComponent<IRequestToJoinMenuController>();
                }
            }
            else
            {
                controller = Instantiate(requestToJoinMenuPrefab).GetComponent<IRequestToJoinMenuController>();
            }
            return controller;
        }

        /// <summary>
        /// Hand-off slot: the viewer-mode return event fills it, and
        /// GenerateRequestToJoinMenuController empties it as soon as it takes the controller.
        /// </summary>
        private IRequestToJoinMenuController tempMenuController;

        private void OnViewerModeReturnPrivateTalkMenuEvent(Events.ViewerMode.ViewerModeReturnOfficeRequestJoinMenuEvent theEvent)
        {
            tempMenuController = theEvent.menuController;
        }

#region Callback functions

        /// <summary>
        /// On pause, pending checks are cancelled and the real-time clock is recorded. On resume,
        /// an owner always gets a rebuild of the accepted list 60 s later, and after a pause over
        /// 60 s also a dialog to leave or stay. A guest paused for over 60 s leaves at once;
        /// otherwise the guest checks for the owner 60 s later. For example, a 75 s pause forces a
        /// guest out, while a 30 s pause schedules GuestRoutineAfterResume.
        /// </summary>
        private void UserRoleOnApplicationPause(bool pause)
        {
            if (pause)
            {
                CancelInvoke("OwnerRoutineAfterResume");
                CancelInvoke("GuestRoutineAfterResume");
                // Read back on resume to measure how long the app was paused.
                startPauseTime = Time.realtimeSinceStartup;
                Debug.Log($"[UserRoleDevice][UserRoleOnApplicationPause] Start pausing at {startPauseTime}");
            }
            else
            {
                float pausedTime = Time.realtimeSinceStartup - startPauseTime;
                Debug.Log($"[UserRoleDevice][UserRoleOnApplicationPause] Stop pausing at {Time.realtimeSinceStartup}, duration {pausedTime}");
                if (VRMeetingDataManager.instance.UsersData.Me.IsRoomOwner)
                {
                    Invoke("OwnerRoutineAfterResume", afterResumeRoutineTimeout);
                    if (pausedTime > pauseTimeOut)
                    {
                        // The cancel callback is null, so only confirming leaves the room; the
                        // owner can choose to stay despite the long pause.
                        VRMeetingDialogManager.instance.OpenDialog("PersonalOfficeOwnerSuspendTimeoutDialog", VRMeetingDialogManager.DialogPriority.Info, VRMeetingDialogManager.DialogType.ConfirmCancel,
                            "STRING_MessageMenu_PO_Title_Suspend_AndResume", "STRING_MessageMenu_PO_Message_Suspend_AndResume", "STRING_BtnHint_SyncMenu_Leave", "STRING_MessageMenu_PO_Button_Stay",
                            OnOwnerSuspendTimeoutDialogConfirmed, null, true, false, null);
                    }
                }
                else
                {
                    if (pausedTime > pauseTimeOut)
                    {
                        Debug.Log("[UserRoleDevice][UserRoleOnApplicationPause] Leave room due to long pause time.");
                        EventBus.TriggerEvent(new TelemetryEvents.LeaveRoomCauseEvent(TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.SuspendTimeOut));
                        // The reason is recorded before FORCE_LEAVE_ROOM is requested, which is
                        // the same order every force-leave path in this class follows.
                        VRMeetingMultiplayerManager.instance.LastForceLeaveRoomReason = CommonComponent.Multiplayer.ForceLeaveRoomReason.SuspendTimeout;
                        EventBus.TriggerEvent(new Events.AppEvents.StateToChangeEvent(Common.VRMeetingAppState.FORCE_LEAVE_ROOM));
                    }
                    else
                    {
                        Invoke("GuestRoutineAfterResume", afterResumeRoutineTimeout);
                    }
                }
            }
        }

        /// <summary>
        /// Updates or inserts the mapping from request id to session guid, so a repeated request
        /// keeps the newest guid; an empty or null avatar id becomes -1.
        /// </summary>
        private void OnUserInvited(object sender, UserRoleRtmOwnerHandler.UserInviteEventArgs args)
        {
            Debug.Log($"[UserRoleDevice][OnUserInvited] User viveport/user id {args.userId}/{args.userGuid} {args.userName} requests to join.");
            if (viveportIdToSessionUserIdDictionary.ContainsKey(args.userId))
            {
                viveportIdToSessionUserIdDictionary[args.userId] = args.userGuid;
            }
            else
            {
                viveportIdToSessionUserIdDictionary.Add(args.userId, args.userGuid);
            }
            long avatarId = -1;
            if (!string.IsNullOrEmpty(args.avatarId))
            {
                avatarId = long.Parse(args.avatarId);
            }
            OpenUIWhenUserInvited(args.userId, args.userName, args.avatarIndex, avatarId);
        }

        /// <summary>
        /// There are four outcomes. With no live menu, one is created, wired to accept and deny,
        /// and shown. An active menu for the same user ignores the duplicate. An active menu for
        /// another user queues or refreshes this request. An inactive menu is shown again with this
        /// request.
        /// </summary>
        private void OpenUIWhenUserInvited(string viveportUserId, string userName, int avatarIndex, long avatarId)
        {
            if (requestToJoinMenuPrefab == null)
            {
                Debug.LogError("[UserRoleDevice][OpenUIWhenUserInvited] Request to join menu prefab is empty.");
                return;
            }

            if ((requestToJoinMenuController as UnityEngine.Object) == null)
            {
                requestToJoinMenuController = GenerateRequestToJoinMenuController();
                // The callbacks are wired only when the menu is created; the reused menu keeps
                // them.
                requestToJoinMenuController.acceptCallback = OnAcceptUserToJoin;
                requestToJoinMenuController.denyCallback = OnDenyUserToJoin;
                requestToJoinMenuController.ShowMenu(viveportUserId, userName, avatarIndex, avatarId);
            }
            else
            {
                // This cast needs the controller implementation to be a Component.
                if (((Component)requestToJoinMenuController).gameObject.activeInHierarchy)
                {
                    if (requestToJoinMenuController.GetRequesterId() == viveportUserId)
                    {
                        Debug.LogError("[UserRoleDevice][OpenUIWhenUserInvited] The request of user has been displayed.");
                        return;
                    }
                    else
                    {
                        Debug.Log("[UserRoleDevice][OpenUIWhenUserInvited] Wait for accepting other user.");
                        lock (listLock)
                        {
                            bool isUserFound = false;
                            // A linear search; a user who is already waiting has name and avatar
                            // updated in place instead of being queued twice.
                            for (var i = 0; i < requestToJoinUserList.Count; ++i)
                            {
                                if (requestToJoinUserList[i].userId == viveportUserId)
                                {
                                    requestToJoinUserList[i].userName = userName;
                                    requestToJoinUserList[i].avatarId = avatarId;
                                    requestToJoinUserList[i].avatarIndex = avatarIndex;
                                    isUserFound = true;
                                    break;
                                }
                            }

                            if (!isUserFound)
                            {
                                WaitForAcceptUser requestUser = new WaitForAcceptUser();
                                requestUser.userId = viveportUserId;
                                requestUser.userName = userName;
                                requestUser.avatarId = avatarId;
                                requestUser.avatarIndex = avatarIndex;
                                requestToJoinUserList.Add(requestUser);
                                Debug.Log($"[UserRoleDevice][OpenUIWhenUserInvited] Add request to list.");
                            }
                        }
                        return;
                    }
                }
                else
                {
                    requestToJoinMenuController.ShowMenu(viveportUserId, userName, avatarIndex, avatarId);
                }
            }
        }

        /// <summary>
        /// Cancel and failure are handled the same way: the UI is updated first, then the id
        /// mapping is dropped, and a missing mapping is only logged.
        /// </summary>
        private void OnUserInvitedCancel(object sender, string viveportUserId)
        {
            Debug.Log($"[UserRoleDevice][OnUserInvitedCancel] {viveportUserId}");
            ChangeUIWhenUserInvitedCancelOrFail(viveportUserId);
            if (viveportIdToSessionUserIdDictionary.ContainsKey(viveportUserId))
            {
                viveportIdToSessionUserIdDictionary.Remove(viveportUserId);
            }
            else
            {
                Debug.LogError($"[UserRoleDevice][OnUserInvitedCancel] User id of viveport id {viveportUserId} not found.");
            }
        }

        private void OnUserInvitedFail(object sender, string viveportUserId)
        {
            Debug.Log($"[UserRoleDevice][OnUserInvitedFail] {viveportUserId}");
            ChangeUIWhenUserInvitedCancelOrFail(viveportUserId);
            if (viveportIdToSessionUserIdDictionary.ContainsKey(viveportUserId))
            {
                viveportIdToSessionUserIdDictionary.Remove(viveportUserId);
            }
            else
            {
                Debug.LogError($"[UserRoleDevice][OnUserInvitedFail] User id of viveport id {viveportUserId} not found.");
            }
        }

        /// <summary>
        /// Announces the cancellation with a User rebuilt from the queued data, or with the menu's
        /// current requester when the user is not queued. It then removes the queue entry. If the
        /// menu is showing this user, it closes the menu and moves on to the next queued request.
        /// </summary>
        private void ChangeUIWhenUserInvitedCancelOrFail(string viveportUserId)
        {
            bool isUserFound = false;
            for (var i = 0; i < requestToJoinUserList.Count; ++i)
            {
                if (requestToJoinUserList[i].userId == viveportUserId)
                {
                    isUserFound = true;
                    Users.UserAvatarInfo avatarInfo = new Users.UserAvatarInfo();
                    avatarInfo.AvatarIndex = requestToJoinUserList[i].avatarIndex;
                    avatarInfo.AvatarId = requestToJoinUserList[i].avatarId.ToString();
                    EventBus.TriggerEvent(new SomeoneCancelToMyOfficeEvent(new User(new UserProfile(requestToJoinUserList[i].userId, requestToJoinUserList[i].userName), avatarInfo)));
                    break;
                }
            }

            // A user who is neither queued nor on screen raises no event.
            if (!isUserFound)
            {
                User requester = requestToJoinMenuController.GetRequesterUser();
                if (requester != null && requester.Profile.Id == viveportUserId)
                {
                    EventBus.TriggerEvent(new SomeoneCancelToMyOfficeEvent(requester));
                }
            }

            lock (listLock)
            {
                int index = -1;
                for (var i = 0; i < requestToJoinUserList.Count; ++i)
                {
                    if (requestToJoinUserList[i].userId == viveportUserId)
                    {
                        index = i;
                        break;
                    }
                }

                if (index != -1)
                {
                    Debug.Log($"[UserRoleDevice][ChangeUIWhenUserInvitedCancelOrFail] Remove request of {viveportUserId} in list.");
                    requestToJoinUserList.RemoveAt(index);
                }
            }

            // Closing only when the shown request matches leaves another user's open request
            // untouched.
            if (((Component)requestToJoinMenuController).gameObject.activeInHierarchy && requestToJoinMenuController.GetRequesterId() == viveportUserId)
            {
                requestToJoinMenuController.Close(null);
                ProcessNextRequest();
            }
        }

        private void OnPlayerJoinedRoom(PlayerJoinedRoomEvent theEvent)
        {
            Debug.Log("[UserRoleDevice][OnPlayerJoinedRoom]");
        }

        private void OnPlayerReJoinedRoom(PlayerReJoinedRoomEvent theEvent)
        {
            Debug.Log("[UserRoleDevice][OnPlayerReJoinedRoom]");
        }

        /// <summary>
        /// A repeated departure only moves the deadline to now plus 60 s. For example, leaving at
        /// t=100 sets 160, and the watchdog removes the entry at its first tick after 160.
        /// </summary>
        private void OnOtherPlayerLeftRoom(OtherPlayerLeftRoomEvent theEvent)
        {
            Debug.Log($"[UserRoleDevice][OnOtherPlayerLeftRoom] User {theEvent.user.Profile.Id} left room. Is room owner {theEvent.user.IsRoomOwner}.");
            if (disconnectedUserDictionary.ContainsKey(theEvent.user.Profile.Id))
            {
                disconnectedUserDictionary[theEvent.user.Profile.Id].expectedTimeoutTime = Time.realtimeSinceStartup + disconnectWaitTimeout;
            }
            else
            {
                DisconnectedUser user = new DisconnectedUser();
                user.user = theEvent.user;
                user.expectedTimeoutTime = Time.realtimeSinceStartup + disconnectWaitTimeout;
                disconnectedUserDictionary.Add(theEvent.user.Profile.Id, user);
            }

            // The watchdog starts once and then runs until OnDisable, serving every later
            // departure.
            if (userLeftTimeoutHandlerCoroutine == null)
            {
                userLeftTimeoutHandlerCoroutine = UserLeftTimeoutHandler();
                StartCoroutine(userLeftTimeoutHandlerCoroutine);
            }
        }

        /// <summary>
        /// Rejoining before the deadline removes the entry, so no timeout fires; the event's userId
        /// must equal the profile id used as the key.
        /// </summary>
        private void OnOtherPlayerJoinedRoom(OtherPlayerJoinedRoomEvent theEvent)
        {
            Debug.Log($"[UserRoleDevice][OnOtherPlayerJoinedRoom] User {theEvent.userId} joined room.");
            if (disconnectedUserDictionary.ContainsKey(theEvent.userId))
            {
                Debug.Log($"[UserRoleDevice][OnOtherPlayerJoinedRoom] Remove user from disconnection list.");
                disconnectedUserDictionary.Remove(theEvent.userId);
            }
        }
#endregion
#region Interatcion functions

        /// <summary>
        /// Accepts over the channel, adds the mapped session id to the accepted users, publishes
        /// the current user count, then shows the next queued request. Without a mapping, the user
        /// is accepted on the channel but not added to the accepted list.
        /// </summary>
        private void OnAcceptUserToJoin(string viveportUserId)
        {
            Debug.Log($"[UserRoleDevice][OnAcceptUserToJoin] viveportUserId {viveportUserId}");
            rtmImpl.AcceptUserToJoinRoom(viveportUserId);
            if (viveportIdToSessionUserIdDictionary.ContainsKey(viveportUserId))
            {
                VRMeetingMultiplayerManager.instance.AddAcceptedUser(viveportIdToSessionUserIdDictionary[viveportUserId]);
            }
            else
            {
                Debug.LogError($"[UserRoleDevice][OnAcceptUserToJoin] User id of viveport id {viveportUserId} not found.");
            }
            rtmImpl.SetOwnerAttribute(UserRoleRtmOwnerHandler.OwnerChannelAttributes.CurUsers,
                VRMeetingMultiplayerManager.instance.CurrentCapacity.ToString());
            ProcessNextRequest();
        }

        /// <summary>
        /// The default reason is UserRefused, which the menu's deny callback uses; afterwards the
        /// next waiting request is shown.
        /// </summary>
        private void OnDenyUserToJoin(string viveportUserId, OwnerResponse denyReason = OwnerResponse.UserRefused)
        {
            Debug.Log($"[UserRoleDevice][OnDenyUserToJoin] viveportUserId {viveportUserId}, denyReason {denyReason}");

            rtmImpl.DenyUserToJoinRoom(viveportUserId, denyReason);
            ProcessNextRequest();
        }

        /// <summary>
        /// Takes the oldest request under the lock, and does nothing when the queue is empty. When
        /// current capacity has reached the maximum, the request is denied with ReachMaxUsers.
        /// Because denying calls back here, every queued request is denied in turn while the room
        /// stays full. Otherwise the reused menu shows the request.
        /// </summary>
        private void ProcessNextRequest()
        {
            WaitForAcceptUser user = null;
            lock (listLock)
            {
                if (requestToJoinUserList.Count > 0)
                {
                    user = requestToJoinUserList[0];
                    requestToJoinUserList.RemoveAt(0);
                }
            }

            if (user != null)
            {
                Debug.Log($"[UserRoleDevice][ProcessNextRequest] userId {user.userId}");
                if (VRMeetingMultiplayerManager.instance.CurrentCapacity >= VRMeetingMultiplayerManager.instance.MaxCapacity)
                {
                    Debug.Log($"[UserRoleDevice][ProcessNextRequest] Deny user {user.userId} due to room full.");
                    OnDenyUserToJoin(user.userId, OwnerResponse.ReachMaxUsers);
                }
                else
                {
                    requestToJoinMenuController.ShowMenu(user.userId, user.userName, user.avatarIndex, user.avatarId);
                }
            }
        }
#endregion
        /// <summary>
        /// When ExtendArgumentUtils.BHasFastPassTicket is set, the application quits instead of
        /// changing state. Otherwise only owner-left and kicked reasons record a telemetry cause,
        /// and any other reason goes straight to FORCE_LEAVE_ROOM.
        /// </summary>
        private void OnPlayerBeForcedLeaveRoom(PlayerBeForcedLeaveRoomEvent theEvent)
        {
            Debug.Log($"[UserRoleDevice][OnPlayerBeForcedLeaveRoom] Reason {theEvent.reason}");
            if (ExtendArgumentUtils.BHasFastPassTicket)
            {
                Application.Quit();
                return;
            }

            if (theEvent.reason == CommonComponent.Multiplayer.ForceLeaveRoomReason.RoomOwnerLeft)
            {
                EventBus.TriggerEvent(new TelemetryEvents.LeaveRoomCauseEvent(TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.OwnerLeft));
            }
            else if (theEvent.reason == CommonComponent.Multiplayer.ForceLeaveRoomReason.BeKicked)
            {
                EventBus.TriggerEvent(new TelemetryEvents.LeaveRoomCauseEvent(TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.BeKicked));
            }
            EventBus.TriggerEvent(new Events.AppEvents.StateToChangeEvent(Common.VRMeetingAppState.FORCE_LEAVE_ROOM));
        }

        private void OnViewerModeReturnOfficeRequestJoinMenuEvent(Events.ViewerMode.ViewerModeReturnOfficeRequestJoinMenuEvent theEvent)
        {
            tempMenuController = theEvent.menuController;
        }

        /// <summary>
        /// Publishes the enum's number as text; for example, Busy becomes "3".
        /// </summary>
        private void OnPersonalOfficeOwnerStatusChanged(PersonalOfficeOwnerStatusChangedEvent theEvent)
        {
            Debug.Log($"[UserRoleDevice][OnPersonalOfficeOwnerStatusChanged] User status changed to {theEvent.ownerStatus}.");
            rtmImpl.SetOwnerAttribute(UserRoleRtmOwnerHandler.OwnerChannelAttributes.OwnerStatus, ((int)theEvent.ownerStatus).ToString());
        }

        /// <summary>
        /// Every 0.1 s, takes a ToArray snapshot of expired entries, because removing from a
        /// dictionary while enumerating it throws. An expired owner forces this client out with the
        /// disconnect-timeout reason. An expired guest is removed from the accepted list when this
        /// client owns the room, and the new count is published. The loop never ends by itself.
        /// </summary>
        private IEnumerator UserLeftTimeoutHandler()
        {
            Debug.Log("[UserRoleDevice][UserLeftTimeoutHandler] Start coroutine.");
            while (true)
            {
                yield return new WaitForSeconds(0.1f);
                foreach (var item in disconnectedUserDictionary.Where(f => Time.realtimeSinceStartup > f.Value.expectedTimeoutTime).ToArray())
                {
                    Debug.Log($"[UserRoleDevice][UserLeftTimeoutHandler] User {item.Key} left timeout.");
                    disconnectedUserDictionary.Remove(item.Key);

                    if (item.Value.user.IsRoomOwner)
                    {
                        Debug.Log("[UserRoleDevice][UserLeftTimeoutHandler] Owner left timeout.");
                        EventBus.TriggerEvent(new TelemetryEvents.LeaveRoomCauseEvent(TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.Disconnect));
                        VRMeetingMultiplayerManager.instance.LastForceLeaveRoomReason = CommonComponent.Multiplayer.ForceLeaveRoomReason.OwnerDisconnectTimeout;
                        EventBus.TriggerEvent(new Events.AppEvents.StateToChangeEvent(Common.VRMeetingAppState.FORCE_LEAVE_ROOM));
                    }
                    else
                    {
                        Debug.Log($"[UserRoleDevice][UserLeftTimeoutHandler] Guest left timeout.");
                        if (VRMeetingMultiplayerManager.instance.CurrentRoomUserRole == RoomUserRole.Owner)
                        {
                            Debug.Log("[UserRoleDevice][UserLeftTimeoutHandler] Remove user from accepted list.");
                            VRMeetingMultiplayerManager.instance.RemoveAcceptedUser(item.Key);
                            rtmImpl.SetOwnerAttribute(UserRoleRtmOwnerHandler.OwnerChannelAttributes.CurUsers,
                                VRMeetingMultiplayerManager.instance.CurrentCapacity.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the room unless at least one online user is the room owner.
        /// </summary>
        private void GuestRoutineAfterResume()
        {
            Debug.Log("[UserRoleDevice][GuestRoutineAfterResume] Check if owner in room.");

            foreach (var user in VRMeetingDataManager.instance.UsersData.AllOnlineUsers)
            {
                if (user.IsRoomOwner)
                {
                    return;
                }
            }

            Debug.Log("[UserRoleDevice][GuestRoutineAfterResume] Owner not in room.");
            EventBus.TriggerEvent(new TelemetryEvents.LeaveRoomCauseEvent(TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.OwnerLeft));
            VRMeetingMultiplayerManager.instance.LastForceLeaveRoomReason = CommonComponent.Multiplayer.ForceLeaveRoomReason.RoomOwnerLeft;
            EventBus.TriggerEvent(new Events.AppEvents.StateToChangeEvent(Common.VRMeetingAppState.FORCE_LEAVE_ROOM));
        }

        /// <summary>
        /// Rebuilds the accepted set from online users plus those still in their grace period,
        /// without duplicates, and replaces the old list. For example, online A and B with
        /// disconnected B and C give A, B, C, a count of 3; an empty result just clears the list.
        /// </summary>
        private void OwnerRoutineAfterResume()
        {
            Debug.Log("[UserRoleDevice][OwnerRoutineAfterResume] Check if owner in room.");

            List<string> userIds = new List<string>();

            foreach (var user in VRMeetingDataManager.instance.UsersData.AllOnlineUsers)
            {
                userIds.Add(user.Profile.Id);
            }
            foreach (var item in disconnectedUserDictionary)
            {
                if (!userIds.Contains(item.Key))
                {
                    userIds.Add(item.Key);
                }
            }
            Debug.Log($"[UserRoleDevice][OwnerRoutineAfterResume] Updated accepted users number {userIds.Count}");
            VRMeetingMultiplayerManager.instance.RemoveAllAcceptedUsers();
            if (userIds.Count > 0)
            {
                VRMeetingMultiplayerManager.instance.AddAcceptedUsers(userIds);
            }
        }

        /// <summary>
        /// Confirm handler of the owner's long-suspend dialog; it records the reason and then
        /// leaves, in the same order as the guest path.
        /// </summary>
        private void OnOwnerSuspendTimeoutDialogConfirmed()
        {
            Debug.Log("[UserRoleDevice][OnOwnerSuspendTimeoutDialogConfirmed] Leave room due to long pause time.");
            EventBus.TriggerEvent(new TelemetryEvents.LeaveRoomCauseEvent(TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.SuspendTimeOut));
            VRMeetingMultiplayerManager.instance.LastForceLeaveRoomReason = CommonComponent.Multiplayer.ForceLeaveRoomReason.SuspendTimeout;
            EventBus.TriggerEvent(new Events.AppEvents.StateToChangeEvent(Common.VRMeetingAppState.FORCE_LEAVE_ROOM));
        }
    }
}
