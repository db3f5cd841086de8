/*
 * Keeps two scrollable lists of per-user plates, one for participants and one for hosts, each
 * tracked in a dictionary keyed by profile id. UpdateSingleUserUis and UpdateSingleHostUserUis
 * reconcile those dictionaries with the online user array from VRMeetingDataManager: they create
 * missing plates through CreateSingleUser, destroy stale ones, then resize the list content to the
 * plate count. The "all" buttons push one state to every participant plate, and the BeInformed
 * methods scan the plates to choose which of three views each all button shows. Paired lock and
 * unlock GameObjects track room features, with a lock-all pair kept in step. Event bus handlers
 * registered in Awake are removed in OnDestroy.
 */
using CommonComponent;
using SmartLocalization;
using TMPro;
using UnityEngine;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.UI;
using VRMeeting.HostControl;
using VRMeeting.Users;
using System.Collections;
using System.Collections.Generic;

namespace VRMeeting.Menu.HostControl
{
    /// <summary>
    /// Extends GenieFollowerMenuView and calls its Awake and OnDestroy before adding its own setup
    /// and teardown. Every per-user operation goes through the two dictionaries below, never
    /// through the scene hierarchy, so a plate that is not in a dictionary is invisible to the all
    /// buttons.
    /// </summary>
    public class HostControlMenuView : GenieFollowerMenuView
    {
        /// <summary>
        /// Template plate. CreateSingleUser clones its GameObject once per user and activates the
        /// clone, so the template itself is never registered in either dictionary and never
        /// receives user data.
        /// </summary>
        [SerializeField]
        HostControlSingleUserMenuController participantSingleUserMenuController = default;
        
        /// <summary>
        /// Content rect that parents every participant plate. ReCalculatePanelSize rewrites only
        /// its height, from the number of participant plates, so the scroll range matches the list.
        /// </summary>
        [SerializeField]
        RectTransform participantScrollRectRoot = default;

        /// <summary>
        /// Scroll bar helper for the participant list. It is reset to 0 one frame after the
        /// participant tab opens, and the shared scroller is pointed at it while that tab is shown.
        /// </summary>
        [SerializeField]
        SpchToTextScrollBarHelper participantScrollBarHelper = default;

        /// <summary>
        /// Content rect that parents every host plate. ReCalculateHostUserPanelSize sizes its
        /// height by the host plate count, in the same way as the participant root.
        /// </summary>
        [SerializeField]
        RectTransform hostUserScrollRectRoot = default;

        /// <summary>
        /// Scroll bar helper for the host list. OnHostUserTabBtnClick gives it to the shared
        /// scroller and resets it to 0 one frame later.
        /// </summary>
        [SerializeField]
        SpchToTextScrollBarHelper hostUserScrollBarHelper = default;

        /// <summary>
        /// One scroller is shared by both tabs. AssignScrollBar retargets it on every tab switch,
        /// so the scroll controls always move the list that is visible.
        /// </summary>
        [SerializeField]
        SpchToTextScrollBarControllerButtonScroller scroller = default;

        /// <summary>
        /// The lock-all and unlock-all room buttons form a pair in which one is expected to be
        /// visible. The per-feature PressUp handlers flip the pair from the visible state of the
        /// five feature unlock buttons.
        /// </summary>
        [SerializeField]
        GameObject lockRoomAllBtnGo = default;

        [SerializeField]
        GameObject unLockRoomAllBtnGo = default;

        /// <summary>
        /// Five lock and unlock pairs follow, for snapshot, laser, team note, 3D drawing and emoji.
        /// IsAllRoomScaleUnlockBtnActive reads all five unlock halves.
        /// </summary>
        [SerializeField]
        GameObject lockRoomSnapshotBtnGo = default;

        [SerializeField]
        GameObject unLockRoomSnapshotBtnGo = default;

        [SerializeField]
        GameObject lockRoomLaserBtnGo = default;

        [SerializeField]
        GameObject unLockRoomLaserBtnGo = default;

        [SerializeField]
        GameObject lockRoomTeamNoteBtnGo = default;

        [SerializeField]
        GameObject unLockRoomTeamNoteBtnGo = default;
        
        [SerializeField]
        GameObject lockRoom3dDrawingBtnGo = default;

        [SerializeField]
        GameObject unLockRoom3dDrawingBtnGo = default;

        [SerializeField]
        GameObject lockRoomEmojiBtnGo = default;

        [SerializeField]
        GameObject unLockRoomEmojiBtnGo = default;

        /// <summary>
        /// The mute group has three views: mute-all, unmute-all and partial. The SwitchTo methods
        /// keep exactly one of them active. Pressing mute-all turns every plate to its unmute
        /// button, so an active unmute-all view means every participant is muted.
        /// </summary>
        [SerializeField]
        HostControlButtonView muteAllSingleUserBtnView = default;

        [SerializeField]
        HostControlButtonView unMuteAllSingleUserBtnView = default;

        [SerializeField]
        HostControlButtonView partialMuteAllSingleUserBtnView = default;

        /// <summary>
        /// Teleport group of three views, handled like the mute group. Its unlock-all view is
        /// active when every participant plate shows its unlock-teleport button.
        /// </summary>
        [SerializeField]
        HostControlButtonView lockAllSingleUserTeleportBtnView = default;
        
        [SerializeField]
        HostControlButtonView unLockAllSingleUserTeleportBtnView = default;

        [SerializeField]
        HostControlButtonView partialLockAllSingleUserTeleportBtnView = default;

        /// <summary>
        /// Share group of three views, kept by SwitchToLockShareAllBtn, SwitchToUnLockShareAllBtn
        /// and SwitchToPartialLockShareStatusBtn.
        /// </summary>
        [SerializeField]
        HostControlButtonView lockAllSingleUserShareBtnView = default;

        [SerializeField]
        HostControlButtonView unLockAllSingleUserShareBtnView = default;

        [SerializeField]
        HostControlButtonView partialLockAllSingleUserShareBtnView = default;

        /// <summary>
        /// Seat group of three views. Locking every user to a seat also locks teleport for all, and
        /// unlocking teleport for all also unlocks seats, as the PressUp handlers show.
        /// </summary>
        [SerializeField]
        HostControlButtonView lockAllSingleUserToSeatBtnView = default;

        [SerializeField]
        HostControlButtonView unLockAllSingleUserToSeatBtnView = default;

        [SerializeField]
        HostControlButtonView partialLockAllSingleUserToSeatBtnView = default;

        /// <summary>
        /// Each new plate receives this collider through SetValidArea if it goes into the
        /// participant list, and validColliderForHost if it goes into the host list.
        /// </summary>
        [SerializeField]
        Collider validColliderForParticipant = default;

        [SerializeField]
        Collider validColliderForHost = default;

        /// <summary>
        /// Shown and hidden only through ShowLoadingUi, which the
        /// HostControlRequestUiShowLoadingEvent handler drives.
        /// </summary>
        [SerializeField]
        GameObject loadingUiGo = default;

        /// <summary>
        /// This label and allUsersLabel are filled once from LanguageManager in SetupL10nLabels,
        /// and only if they are assigned.
        /// </summary>
        [SerializeField]
        TextMeshProUGUI userNameLabel = default;

        [SerializeField]
        TextMeshProUGUI allUsersLabel = default;

        // The tab for host users
        [SerializeField]
        GameObject hostUserTabGo = default;

        // The tab for participant users
        [SerializeField]
        GameObject participantUserTabGo = default;

        // The btn to go to the host user tab that's turned on
        [SerializeField]
        GameObject hostUserTabActiveBtn = default;

        // The btn to go to the host user tab that's turned off
        [SerializeField]
        GameObject hostUserTabDeactiveBtn = default;

        // The btn to go to the participant user tab that's turned on
        [SerializeField]
        GameObject participantUserTabActiveBtn = default;

        // The btn to go to the participant user tab that's turned off
        [SerializeField]
        GameObject participantUserTabDeactiveBtn = default;

        /// <summary>
        /// Every non-null entry gets the same localized guest tab text. The array lets one label
        /// appear on several tab button variants.
        /// </summary>
        [SerializeField]
        TextMeshPro[] guestUserListTabTexts = default;

        [SerializeField]
        TextMeshPro[] hostUserListTabTexts = default;

        // The UI to show when add new users
        [SerializeField]
        GameObject addOneHostAnim = default;
        /// <summary>
        /// Shown together with addOneHostAnim as a pair, one at a time. The DelayDisableAddOneGo
        /// timer hides both about half a second after the last Play call.
        /// </summary>
        [SerializeField]
        GameObject addOneParticipantAnim = default;

        /// <summary>
        /// Root of the lock-all, mute-all and related buttons. It is hidden on the host tab because
        /// those buttons only iterate participant plates.
        /// </summary>
        [SerializeField]
        GameObject individualLockAllBtnsRoot = default;
        
        /// <summary>
        /// Participant plates keyed by profile id. Dictionary.Add throws on a duplicate key, so
        /// every creation path checks HasSingleUser before calling CreateSingleUser.
        /// </summary>
        Dictionary<string, HostControlSingleUserMenuController> userMenuControllers = new Dictionary<string, HostControlSingleUserMenuController>();

        /// <summary>
        /// Returns the live dictionary, not a copy, so a caller that adds or removes entries
        /// changes what this view iterates and sizes.
        /// </summary>
        public Dictionary<string, HostControlSingleUserMenuController> SingleUserMenuControllers
        {
            get { return userMenuControllers; }
        }

        /// <summary>
        /// Host plates keyed by profile id. The rules match the participant dictionary, and the
        /// entries are sized by ReCalculateHostUserPanelSize.
        /// </summary>
        Dictionary<string, HostControlSingleUserMenuController> hostUserMenuControllers = new Dictionary<string, HostControlSingleUserMenuController>();
        public Dictionary<string, HostControlSingleUserMenuController> SingleHostUserMenuControllers
        {
            get { return hostUserMenuControllers; }
        }

        /// <summary>
        /// Height of one plate in the content rect's units. For example, 4 participants give a
        /// content height of 4 × 0.125 = 0.5.
        /// </summary>
        const float oneSingleUserHeight = 0.125f;

        /// <summary>
        /// Flipped by ToggleAllMute. ToggleLockAllTeleport and ToggleLockAllSharing flip the next
        /// two flags the same way.
        /// </summary>
        bool isAllMute = false;

        bool isAllLockTeleport = false;
        
        bool isAllLockSharing = false;

        /// <summary>
        /// Handle of the running hide timer for the add-one animation. It is kept so a new Play
        /// call can stop the old timer before starting its own.
        /// </summary>
        Coroutine delayDisableAddOneGoCoroutine = null;
        /// <summary>
        /// Calls base.Awake first, then subscribes to the list-order, host-change and loading
        /// events, then localizes the static labels once.
        /// </summary>
        protected override void Awake()
        {
            Debug.Log("[HostControlMenuView][Awake][Enter]");
            base.Awake();
            EventBus.StartListeningEvent<HostControlUpdateUiUserListOrderEvent>(OnHostControlUpdateUiUserListOrderEvent);
            EventBus.StartListeningEvent<VRMeetingMultiplayerUserIsHostChangeEvent>(OnVRMeetingMultiplayerUserIsHostChangeEvent);
            EventBus.StartListeningEvent<HostControlRequestUiShowLoadingEvent>(OnHostControlRequestUiShowLoadingEvent);
            SetupL10nLabels();
            Debug.Log("[HostControlMenuView][Awake][Leave]");
        }

        /// <summary>
        /// Removes exactly the three handlers added in Awake, so the event bus keeps no handler
        /// that points at a destroyed view.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.StopListeningEvent<HostControlUpdateUiUserListOrderEvent>(OnHostControlUpdateUiUserListOrderEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerUserIsHostChangeEvent>(OnVRMeetingMultiplayerUserIsHostChangeEvent);
            EventBus.StopListeningEvent<HostControlRequestUiShowLoadingEvent>(OnHostControlRequestUiShowLoadingEvent);
        }

        /// <summary>
        /// Starts a coroutine, so the reset happens on a later frame rather than during the call,
        /// for example after the tab switch that called it has run.
        /// </summary>
        public void DelayScrollToInitPos()
        {
            StartCoroutine(DelayScrollToInitPosCoroutine());
        }

        /// <summary>
        /// Skips one frame with yield return null, then moves the participant list to scroll
        /// position 0. A missing helper is skipped.
        /// </summary>
        IEnumerator DelayScrollToInitPosCoroutine()
        {
            yield return null;
            if(null != participantScrollBarHelper)
            {
                participantScrollBarHelper.SetScrollValue(0.0f);
            }
        }

        /// <summary>
        /// Same one-frame delayed reset as DelayScrollToInitPos, applied to the host list.
        /// </summary>
        public void DelayScrollHostListToInitPos()
        {
            StartCoroutine(DelayScrollHostListToInitPosCoroutine());
        }

        IEnumerator DelayScrollHostListToInitPosCoroutine()
        {
            yield return null;
            if(null != hostUserScrollBarHelper)
            {
                hostUserScrollBarHelper.SetScrollValue(0.0f);
            }
        }

        /// <summary>
        /// Builds one plate for inUser and registers it by profile id in the host or participant
        /// dictionary, chosen by inIsHost. It does not resize the content rect; the Update methods
        /// call the resize after all additions. The caller must make sure the id is not already
        /// present.
        /// </summary>
        public void CreateSingleUser(User inUser, bool inIsHost = false)
        {
            Debug.Log("[HostControlMenuView][CreateSingleUser][Enter] inIsHost : " + inIsHost);
            // Clones the template's whole GameObject, so every child of the plate comes with the
            // clone.
            GameObject tempUserPlate = Instantiate(participantSingleUserMenuController.gameObject);
            if(null != tempUserPlate)
            {
                // The parent decides which list shows the plate. A host plate placed under the
                // participant root would scroll with the wrong list.
                if(inIsHost)
                {
                    tempUserPlate.transform.SetParent(hostUserScrollRectRoot.transform);
                }
                else
                {
                    tempUserPlate.transform.SetParent(participantScrollRectRoot.transform);
                }
                // SetParent keeps the clone's world pose by default, so its local position,
                // rotation and scale are reset to sit cleanly inside the content root.
                tempUserPlate.transform.localPosition = Vector3.zero;
                tempUserPlate.transform.localRotation = Quaternion.identity;
                tempUserPlate.transform.localScale = Vector3.one;

                // The clone is activated explicitly, so it shows whatever the template's own
                // active state is.
                tempUserPlate.SetActive(true);

                // Only a clone that carries the controller is set up and registered. Without it,
                // the error below is logged and no dictionary entry is made.
                HostControlSingleUserMenuController tempUserMenuCtrl = tempUserPlate.GetComponent<HostControlSingleUserMenuController>();
                if(null != tempUserMenuCtrl)
                {
                    tempUserMenuCtrl.SetupData(inUser, inIsHost);
                    // Passes this view to the plate so that the plate can reach back to it.
                    tempUserMenuCtrl.SetHostControlMenuViewRef(this);
                    if(inIsHost)
                    {
                        // A host plate gets the host collider and goes into the host dictionary.
                        // Add throws if the id is already there, which is why
                        // UpdateSingleHostUserUis checks first.
                        tempUserMenuCtrl.SetValidArea(validColliderForHost);
                        hostUserMenuControllers.Add(inUser.Profile.Id, tempUserMenuCtrl);
                    }
                    else
                    {
                        // A participant plate gets the participant collider and goes into the
                        // participant dictionary under the same duplicate-id rule.
                        tempUserMenuCtrl.SetValidArea(validColliderForParticipant);
                        userMenuControllers.Add(inUser.Profile.Id, tempUserMenuCtrl);
                    }
                    Debug.Log("[HostControlMenuView][CreateSingleUser] Created a user plate UI for id : " + inUser.Profile.Id);
                }
                else
                {
                    Debug.LogError("[HostControlMenuView][CreateSingleUser] Create HostControlSingleUserMenuController failed");
                }
            }
            Debug.Log("[HostControlMenuView][CreateSingleUser][Leave]");
        }

        /// <summary>
        /// Destroys the participant plate for inUserId and drops its dictionary entry. An unknown
        /// id only logs an error, so calling it twice is harmless.
        /// </summary>
        public void RemoveSingleUser(string inUserId)
        {
            Debug.Log("[HostControlMenuView][RemoveSingleUser][Enter] id : " + inUserId);
            if(userMenuControllers.ContainsKey(inUserId))
            {
                // Unity's Destroy takes effect at the end of the frame, but the Remove below is
                // immediate, so a resize run later in the same call already uses the reduced
                // count.
                Destroy(userMenuControllers[inUserId].gameObject);
                userMenuControllers.Remove(inUserId);
            }
            else
            {
                Debug.LogError("[HostControlMenuView][RemoveSingleUser] Didn't find id : " + inUserId);
            }
            Debug.Log("[HostControlMenuView][RemoveSingleUser][Leave]");
        }

        /// <summary>
        /// Host-list counterpart of RemoveSingleUser, with the same deferred destroy and immediate
        /// removal from the dictionary.
        /// </summary>
        public void RemoveSingleHostUser(string inUserId)
        {
            Debug.Log("[HostControlMenuView][RemoveSingleHostUser][Enter] id : " + inUserId);
            if(hostUserMenuControllers.ContainsKey(inUserId))
            {
                Destroy(hostUserMenuControllers[inUserId].gameObject);
                hostUserMenuControllers.Remove(inUserId);
            }
            else
            {
                Debug.LogError("[HostControlMenuView][RemoveSingleHostUser] Didn't find id : " + inUserId);
            }
            Debug.Log("[HostControlMenuView][RemoveSingleHostUser][Leave]");
        }

        /// <summary>
        /// Checks membership in the participant dictionary only. A host plate with the same id is
        /// not counted.
        /// </summary>
        public bool HasSingleUser(string inUserId)
        {
            return userMenuControllers.ContainsKey(inUserId);
        }

        public bool HasSingleHostUser(string inUserId)
        {
            return hostUserMenuControllers.ContainsKey(inUserId);
        }

        /// <summary>
        /// Moves a user between the lists when their host flag changes. The old plate must be
        /// removed here, because the reconcile pass only drops ids that are no longer online, and a
        /// promoted user is still online.
        /// </summary>
        void OnVRMeetingMultiplayerUserIsHostChangeEvent(VRMeetingMultiplayerUserIsHostChangeEvent inEvent)
        {
            Debug.Log("[HostControlMenuView][OnVRMeetingMultiplayerUserIsHostChangeEvent] senderPlayerId : " + inEvent.senderPlayerId + ", isHost : " + inEvent.isHost);
            if(inEvent.isHost) // The user become a host
            {
                // Example: participant B becomes host. B's participant plate is destroyed and the
                // participant list is re-sized, then UpdateSingleHostUserUis finds that B now has
                // IsHost set and creates B's host plate.
                if(HasSingleUser(inEvent.senderPlayerId))
                {
                    RemoveSingleUser(inEvent.senderPlayerId);
                    UpdateSingleUserUis();
                }
                // The host list is rebuilt even when no participant plate existed, so a user who
                // had no plate yet still gets one.
                UpdateSingleHostUserUis();
            }
            else // The host user become a normal user
            {
                // Reverse case. The host plate is removed first, then UpdateSingleUserUis creates
                // a participant plate because the user's IsHost is now false.
                if(HasSingleHostUser(inEvent.senderPlayerId))
                {
                    RemoveSingleHostUser(inEvent.senderPlayerId);
                    UpdateSingleHostUserUis();
                }
                UpdateSingleUserUis();
            }
        }

        /// <summary>
        /// Passes the event's show flag straight to the loading UI.
        /// </summary>
        void OnHostControlRequestUiShowLoadingEvent(HostControlRequestUiShowLoadingEvent inEvent)
        {
            ShowLoadingUi(inEvent.show);
        }
        
        /// <summary>
        /// Force to set individual user's lock status
        /// The host actions via keyboard or text commands or VUI for individual user can use this function
        /// </summary>
        /// <param name="inUserId"> The user to be forced </param>
        /// <param name="inFunction"> Mute, Share, Teleport or Seat </param>
        /// <param name="inLock"> Locked or unlocked </param>
        public void ForceUpdateAllIndividualLockStatus(string inUserId, string inFunction, bool inLock)
        {
            Debug.Log("[HostControlMenuView][ForceUpdateAllIndividualLockStatus] User : " + inUserId + ", function : " + inFunction + ", lock : " + inLock);
            // Only participant plates can be forced. Unknown ids and host ids are ignored without
            // a log.
            if(userMenuControllers.ContainsKey(inUserId))
            {
                // The function name is matched case-insensitively, so "Mute" and "MUTE" both reach
                // the mute branch. Any other name falls to default and does nothing.
                switch(inFunction.ToLower())
                {
                    case "mute" :
                        if(inLock)
                        {
                            // Calls the plate's own click handler, so a forced change takes the
                            // same path as a press on that plate's button.
                            userMenuControllers[inUserId].OnMuteButtonClick();
                        }
                        else
                        {
                            userMenuControllers[inUserId].OnUnMuteButtonClick();
                        }
                        break;
                    case "share" :
                        if(inLock)
                        {
                            userMenuControllers[inUserId].OnLockShareButtonClick();
                        }
                        else
                        {
                            userMenuControllers[inUserId].OnUnLockShareButtonClick();
                        }
                        break;
                    case "teleport" :
                        if(inLock)
                        {
                            userMenuControllers[inUserId].OnLockTeleportButtonClick();
                        }
                        else
                        {
                            userMenuControllers[inUserId].OnUnLockTeleportButtonClick();
                        }
                        break;
                    case "seat" :
                        if(inLock)
                        {
                            userMenuControllers[inUserId].OnLockToSeatButtonClick();
                        }
                        else
                        {
                            userMenuControllers[inUserId].OnUnLockToSeatButtonClick();
                        }
                        break;
                    default :
                        break;
                }
            }
        }

        /// <summary>
        /// Update the lock all btn status according to each individual user
        /// It should be called when the user list is changed
        /// </summary>
        public void UpdateLockAllIndividualBtnStatus()
        {
            // Re-derives each all button from the plate states, but only while that group's
            // unlock-all view is active. A group that shows its lock-all or partial view is left
            // as it is.
            Debug.Log("[HostControlMenuView][UpdateLockAllIndividualBtnStatus]");
            // Are all users muted
            bool tempIsAllUserMute = true;
            // Are all users lock teleport
            bool tempIsAllUserLockTeleport = true;
            // Are all users lock sharing
            bool tempIsAllUserLockShare = true;
            // Are all users lock to seat
            bool tempIsAllUserLockToSeat = true;
            // A plate that still shows its mute, lock-teleport, lock-share or lock-to-seat button
            // counts as not locked for that function, which clears the matching all flag.
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                if(null != item.Value)
                {
                    if(item.Value.IsMuteBtnActive())
                    {
                        tempIsAllUserMute = false;
                    }
                    if(item.Value.IsLockTeleportBtnActive())
                    {
                        tempIsAllUserLockTeleport = false;
                    }
                    if(item.Value.IsLockShareBtnActive())
                    {
                        tempIsAllUserLockShare = false;
                    }
                    if(item.Value.IsLockToSeatBtnActive())
                    {
                        tempIsAllUserLockToSeat = false;
                    }
                }
            }
            Debug.Log("[HostControlMenuView][UpdateLockAllIndividualBtnStatus] tempIsAllUserMute : " + tempIsAllUserMute 
                                                                            + ", tempIsAllUserLockTeleport : " + tempIsAllUserLockTeleport 
                                                                            + ", tempIsAllUserLockShare : " + tempIsAllUserLockShare 
                                                                            + ", tempIsAllUserLockToSeat : " + tempIsAllUserLockToSeat);
            // Example: 3 participants, 2 showing unmute and 1 showing mute. tempIsAllUserMute is
            // false, so an active unmute-all view drops to partial. With no participants all four
            // flags stay true, and any active unlock-all view stays as it is.
            if(unMuteAllSingleUserBtnView.gameObject.activeSelf)
            {
                if(tempIsAllUserMute)
                {
                    SwitchToUnMuteAllBtn();
                }
                else
                {
                    SwitchToPartialMuteStatusBtn();
                }
            }
            if(unLockAllSingleUserTeleportBtnView.gameObject.activeSelf)
            {
                if(tempIsAllUserLockTeleport)
                {
                    SwitchToUnLockTeleportAllBtn();
                }
                else
                {
                    SwitchToPartialLockTeleportStatusBtn();
                }
            }
            if(unLockAllSingleUserShareBtnView.gameObject.activeSelf)
            {
                if(tempIsAllUserLockShare)
                {
                    SwitchToUnLockShareAllBtn();
                }
                else
                {
                    SwitchToPartialLockShareStatusBtn();
                }
            }
            if(unLockAllSingleUserToSeatBtnView.gameObject.activeSelf)
            {
                if(tempIsAllUserLockToSeat)
                {
                    SwitchToUnLockToSeatAllBtn();
                }
                else
                {
                    SwitchToPartialLockToSeatStatusBtn();
                }
            }
        }

        /// <summary>
        /// Reconciles the participant dictionary with the online users in two passes: add missing
        /// non-host users, then remove plates whose id is no longer online, then resize. Example:
        /// online users are A (host), B and C, and the plates are B and D. C is created, A is
        /// skipped, D is removed, and the height becomes 2 × 0.125 = 0.25.
        /// </summary>
        public void UpdateSingleUserUis()
        {
            Debug.Log("[HostControlMenuView][UpdateSingleUserUis][Enter]");
            // The count is read once and reused by both passes below, which index the same array.
            int tempTotalNumber = VRMeetingDataManager.instance.UsersData.AllOnlineUsers.Length;
            Debug.Log("[HostControlMenuView][UpdateSingleUserUis] Number of Online users : " + tempTotalNumber);

            for(int i = 0;i < tempTotalNumber;i++)
            {
                User tempUser = VRMeetingDataManager.instance.UsersData.AllOnlineUsers[i];
                if(null != tempUser)
                {
                    // Host users are skipped here. UpdateSingleHostUserUis owns their plates.
                    if(tempUser.IsHost)
                    {
                        Debug.Log("[HostControlMenuView][UpdateSingleUserUis] User : " + tempUser.Profile.Id + " is host, no need to show");
                    }
                    else
                    {
                        Debug.Log("[HostControlMenuView][UpdateSingleUserUis] Try to create user id : " + tempUser.Profile.Id);
                        // The check comes before CreateSingleUser because Dictionary.Add would
                        // throw on an id that already has a plate.
                        if(!HasSingleUser(tempUser.Profile.Id))
                        {
                            CreateSingleUser(tempUser, false);
                        }
                        else
                        {
                            Debug.Log("[HostControlMenuView][UpdateSingleUserUis] user id : " + tempUser.Profile.Id + " already existed in UI, no need to create it again");
                        }
                    }
                }
                else
                {
                    Debug.LogError("[HostControlMenuView][UpdateSingleUserUis] the user data is null, i : " + i);
                }
            }

            // Stale ids are collected first and removed after the loop, because removing from a
            // dictionary while a foreach runs over it throws InvalidOperationException.
            List<string> tempRemoveIds = new List<string>();
            // Clear those users not online, but are in user list, it might be due to network issue
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                // Linear search over the online array. The loop stops at the first id that
                // matches, and an id with no match is marked stale.
                bool tempIsFound = false;
                for(int i = 0;i < tempTotalNumber;i++)
                {
                    if(VRMeetingDataManager.instance.UsersData.AllOnlineUsers[i].Profile.Id == item.Key)
                    {
                        tempIsFound = true;
                        break;
                    }
                }
                if(!tempIsFound)
                {
                    Debug.LogError("[HostControlMenuView][UpdateSingleUserUis] User id : " + item.Key + " is not online, but it's in UI, try to remove it");
                    tempRemoveIds.Add(item.Key);
                }
            }
            // RemoveSingleUser runs for each stale id now that the foreach has finished.
            for(int i = 0;i < tempRemoveIds.Count;i++)
            {
                RemoveSingleUser(tempRemoveIds[i]);
            }
            tempRemoveIds.Clear();
            
            // Resizing comes last, so the height reflects both the additions and the removals made
            // in this call.
            ReCalculatePanelSize();

            Debug.Log("[HostControlMenuView][UpdateSingleUserUis][Leave]");
        }

        /// <summary>
        /// Host-list twin of UpdateSingleUserUis. It creates plates only for online users whose
        /// IsHost is set, removes host plates whose id is offline, then resizes the host content
        /// rect.
        /// </summary>
        public void UpdateSingleHostUserUis()
        {
            Debug.Log("[HostControlMenuView][UpdateSingleHostUserUis][Enter]");
            int tempTotalNumber = VRMeetingDataManager.instance.UsersData.AllOnlineUsers.Length;
            Debug.Log("[HostControlMenuView][UpdateSingleHostUserUis] Number of Online users : " + tempTotalNumber);

            for(int i = 0;i < tempTotalNumber;i++)
            {
                User tempUser = VRMeetingDataManager.instance.UsersData.AllOnlineUsers[i];
                if(null != tempUser)
                {
                    // Mirror of the participant pass: only hosts are kept, and non-hosts are
                    // logged and skipped.
                    if(tempUser.IsHost)
                    {
                        Debug.Log("[HostControlMenuView][UpdateSingleHostUserUis] Try to create user id : " + tempUser.Profile.Id);
                        if(!HasSingleHostUser(tempUser.Profile.Id))
                        {
                            // tempUser.IsHost is always true inside this branch, so the plate
                            // always goes to the host list.
                            CreateSingleUser(tempUser, tempUser.IsHost);
                        }
                        else
                        {
                            Debug.Log("[HostControlMenuView][UpdateSingleHostUserUis] user id : " + tempUser.Profile.Id + " already existed in UI, no need to create it again");
                        }
                    }
                    else
                    {
                        Debug.Log("[HostControlMenuView][UpdateSingleHostUserUis] User : " + tempUser.Profile.Id + " is not host, no need to show");
                    }
                }
                else
                {
                    Debug.LogError("[HostControlMenuView][UpdateSingleHostUserUis] the user data is null, i : " + i);
                }
            }

            // Collect-then-remove again, because the host dictionary cannot be changed during the
            // foreach.
            List<string> tempRemoveIds = new List<string>();
            // Clear those users not online, but are in user list, it might be due to network issue
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in hostUserMenuControllers)
            {
                bool tempIsFound = false;
                for(int i = 0;i < tempTotalNumber;i++)
                {
                    if(VRMeetingDataManager.instance.UsersData.AllOnlineUsers[i].Profile.Id == item.Key)
                    {
                        tempIsFound = true;
                        break;
                    }
                }
                if(!tempIsFound)
                {
                    Debug.LogError("[HostControlMenuView][UpdateSingleHostUserUis] User id : " + item.Key + " is not online, but it's in UI, try to remove it");
                    tempRemoveIds.Add(item.Key);
                }
            }
            for(int i = 0;i < tempRemoveIds.Count;i++)
            {
                RemoveSingleHostUser(tempRemoveIds[i]);
            }
            tempRemoveIds.Clear();
            
            // Resizes from hostUserMenuControllers.Count after all additions and removals.
            ReCalculateHostUserPanelSize();

            Debug.Log("[HostControlMenuView][UpdateSingleHostUserUis][Leave]");
        }

        /// <summary>
        /// Makes the participant plate the first child of the participant content root. Ids without
        /// a participant plate, including hosts, are ignored.
        /// </summary>
        public void MoveUserToListTop(string inUserId)
        {
            Debug.Log("[HostControlMenuView][MoveUserToListTop][Enter] inUserId : " + inUserId);
            if(userMenuControllers.ContainsKey(inUserId))
            {
                Debug.Log("[HostControlMenuView][MoveUserToListTop] Found the user in list, move to top");
                // SetAsFirstSibling changes only the plate's sibling order. The dictionary and the
                // content height stay the same.
                userMenuControllers[inUserId].transform.SetAsFirstSibling();
            }
            Debug.Log("[HostControlMenuView][MoveUserToListTop][Leave]");
        }

        /// <summary>
        /// Moves newly joined users to the top. A null event or a null list does nothing.
        /// </summary>
        void OnHostControlUpdateUiUserListOrderEvent(HostControlUpdateUiUserListOrderEvent inEvent)
        {
            Debug.Log("[HostControlMenuView][OnHostControlUpdateUiUserListOrderEvent]");
            if(null != inEvent && null != inEvent.newJoinRoomUsers)
            {
                // The ids are moved in order, so the last one ends up first. For [X, Y, Z] the top
                // of the list reads Z, Y, X.
                for(int i = 0;i < inEvent.newJoinRoomUsers.Count;i++)
                {
                    MoveUserToListTop(inEvent.newJoinRoomUsers[i]);
                }
            }
        }

        /// <summary>
        /// Only inverts the flag and logs it.
        /// </summary>
        public void ToggleAllMute()
        {
            isAllMute = !isAllMute;
            Debug.Log("[HostControlMenuView][ToggleAllMute] isAllMute : " + isAllMute);
        }

        public void ToggleLockAllTeleport()
        {
            isAllLockTeleport = !isAllLockTeleport;
            Debug.Log("[HostControlMenuView][ToggleLockAllTeleport] isAllLockTeleport : " + isAllLockTeleport);
        }

        public void ToggleLockAllSharing()
        {
            isAllLockSharing = !isAllLockSharing;
            Debug.Log("[HostControlMenuView][ToggleLockAllSharing] isAllLockSharing : " + isAllLockSharing);
        }

        public void OnScrollRectValueChange(Vector2 inValue)
        {
            Debug.LogError("[HostControlMenuView][OnScrollRectValueChange] : " + inValue);
        }

        /// <summary>
        /// Hides all five feature lock buttons and shows their unlock buttons. The lock-all and
        /// unlock-all pair itself is not switched here.
        /// </summary>
        public void OnLockRoomAllBtnPressUp()
        {
            lockRoomLaserBtnGo.gameObject.SetActive(false);
            lockRoom3dDrawingBtnGo.gameObject.SetActive(false);
            lockRoomTeamNoteBtnGo.gameObject.SetActive(false);
            lockRoomSnapshotBtnGo.gameObject.SetActive(false);
            lockRoomEmojiBtnGo.gameObject.SetActive(false);
            
            unLockRoomLaserBtnGo.gameObject.SetActive(true);
            unLockRoom3dDrawingBtnGo.gameObject.SetActive(true);
            unLockRoomTeamNoteBtnGo.gameObject.SetActive(true);
            unLockRoomSnapshotBtnGo.gameObject.SetActive(true);
            unLockRoomEmojiBtnGo.gameObject.SetActive(true);
        }

        /// <summary>
        /// Reverse of OnLockRoomAllBtnPressUp: the five unlock buttons are hidden and the five lock
        /// buttons are shown.
        /// </summary>
        public void OnUnLockRoomAllBtnPressUp()
        {
            unLockRoomLaserBtnGo.gameObject.SetActive(false);
            unLockRoom3dDrawingBtnGo.gameObject.SetActive(false);
            unLockRoomTeamNoteBtnGo.gameObject.SetActive(false);
            unLockRoomSnapshotBtnGo.gameObject.SetActive(false);
            unLockRoomEmojiBtnGo.gameObject.SetActive(false);
            
            lockRoomLaserBtnGo.gameObject.SetActive(true);
            lockRoom3dDrawingBtnGo.gameObject.SetActive(true);
            lockRoomTeamNoteBtnGo.gameObject.SetActive(true);
            lockRoomSnapshotBtnGo.gameObject.SetActive(true);
            lockRoomEmojiBtnGo.gameObject.SetActive(true);
        }

        /// <summary>
        /// Promotes the room pair to unlock-all only if every feature now shows its unlock button.
        /// This check reads the snapshot button too, so it must run after the snapshot pair has
        /// flipped, or it cannot pass.
        /// </summary>
        public void OnLockRoomSnapshotBtnPressUp()
        {
            // Nothing happens if unlock-all is already shown.
            if(lockRoomAllBtnGo.activeSelf)
            {
                if(IsAllRoomScaleUnlockBtnActive())
                {
                    lockRoomAllBtnGo.SetActive(false);
                    unLockRoomAllBtnGo.SetActive(true);
                }
            }
        }

        /// <summary>
        /// One feature unlocked means the room is no longer fully locked, so an active unlock-all
        /// is turned back to lock-all. No scan is needed.
        /// </summary>
        public void OnUnLockRoomSnapshotBtnPressUp()
        {
            if(unLockRoomAllBtnGo.activeSelf)
            {
                unLockRoomAllBtnGo.SetActive(false);
                lockRoomAllBtnGo.SetActive(true);
            }
        }

        /// <summary>
        /// Same rule as the snapshot handler: the room pair changes only when all five unlock
        /// buttons are visible, this feature's included.
        /// </summary>
        public void OnLockRoomLaserBtnPressUp()
        {
            if(lockRoomAllBtnGo.activeSelf)
            {
                if(IsAllRoomScaleUnlockBtnActive())
                {
                    lockRoomAllBtnGo.SetActive(false);
                    unLockRoomAllBtnGo.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Same single-feature unlock rule as the snapshot handler.
        /// </summary>
        public void OnUnLockRoomLaserBtnPressUp()
        {
            if(unLockRoomAllBtnGo.activeSelf)
            {
                unLockRoomAllBtnGo.SetActive(false);
                lockRoomAllBtnGo.SetActive(true);
            }
        }

        /// <summary>
        /// Same rule for team note, which also depends on its own pair having flipped first.
        /// </summary>
        public void OnLockRoomTeamNoteBtnPressUp()
        {
            if(lockRoomAllBtnGo.activeSelf)
            {
                if(IsAllRoomScaleUnlockBtnActive())
                {
                    lockRoomAllBtnGo.SetActive(false);
                    unLockRoomAllBtnGo.SetActive(true);
                }
            }
        }

        public void OnUnLockRoomTeamNoteBtnPressUp()
        {
            if(unLockRoomAllBtnGo.activeSelf)
            {
                unLockRoomAllBtnGo.SetActive(false);
                lockRoomAllBtnGo.SetActive(true);
            }
        }

        /// <summary>
        /// Same rule for 3D drawing.
        /// </summary>
        public void OnLockRoom3dDrawingBtnPressUp()
        {
            if(lockRoomAllBtnGo.activeSelf)
            {
                if(IsAllRoomScaleUnlockBtnActive())
                {
                    lockRoomAllBtnGo.SetActive(false);
                    unLockRoomAllBtnGo.SetActive(true);
                }
            }
        }

        public void OnUnLockRoom3dDrawingBtnPressUp()
        {
            if(unLockRoomAllBtnGo.activeSelf)
            {
                unLockRoomAllBtnGo.SetActive(false);
                lockRoomAllBtnGo.SetActive(true);
            }
        }

        /// <summary>
        /// Same rule for emoji.
        /// </summary>
        public void OnLockRoomEmojiBtnPressUp()
        {
            if(lockRoomAllBtnGo.activeSelf)
            {
                if(IsAllRoomScaleUnlockBtnActive())
                {
                    lockRoomAllBtnGo.SetActive(false);
                    unLockRoomAllBtnGo.SetActive(true);
                }
            }
        }

        public void OnUnLockRoomEmojiBtnPressUp()
        {
            if(unLockRoomAllBtnGo.activeSelf)
            {
                unLockRoomAllBtnGo.SetActive(false);
                lockRoomAllBtnGo.SetActive(true);
            }
        }

        /// <summary>
        /// True only when all five feature unlock buttons are active themselves (activeSelf). A
        /// parent's active state is ignored.
        /// </summary>
        bool IsAllRoomScaleUnlockBtnActive()
        {
            return unLockRoom3dDrawingBtnGo.activeSelf
                    && unLockRoomTeamNoteBtnGo.activeSelf
                    && unLockRoomLaserBtnGo.activeSelf
                    && unLockRoomEmojiBtnGo.activeSelf
                    && unLockRoomSnapshotBtnGo.activeSelf;
        }

        /// <summary>
        /// Sets every participant plate to show its unmute button. With no plates the loop is
        /// skipped. The all button views are not switched here.
        /// </summary>
        public void OnMuteAllBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][OnMuteAllBtnPressUp][Enter]");
            if(userMenuControllers.Count > 0)
            {
                foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
                {
                    if(null != item.Value)
                    {
                        // A plate that shows its unmute button counts as muted in
                        // UpdateLockAllIndividualBtnStatus and BeInformedSingleUserMuteBtnPressUp.
                        item.Value.SwitchToUnMuteBtn();
                    }
                }
            }
            Debug.Log("[HostControlMenuView][OnMuteAllBtnPressUp][Leave]");
        }

        /// <summary>
        /// Opposite of OnMuteAllBtnPressUp: every participant plate shows its mute button again.
        /// </summary>
        public void OnUnMuteAllBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][OnUnMuteAllBtnPressUp][Enter]");
            if(userMenuControllers.Count > 0)
            {
                foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
                {
                    if(null != item.Value)
                    {
                        item.Value.SwitchToMuteBtn();
                    }
                }
            }
            Debug.Log("[HostControlMenuView][OnUnMuteAllBtnPressUp][Leave]");
        }

        /// <summary>
        /// Invoked when a hand hovers onto the mute all button
        /// </summary>
        /// <param name="inHand"> Which hand hover enter the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnMuteAllSingleUserBtnHoverEnter(Hand inHand, InputInfo inInfo)
        {
            // The mute-all and unmute-all views share one highlight, so hovering either lights the
            // mute column on every participant plate.
            ShowMuteAllSingleUserBtnHoverBg(true);
        }

        /// <summary>
        /// Invoked when a hand leaves the mute all button
        /// </summary>
        /// <param name="inHand"> Which hand hover exit the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnMuteAllSingleUserBtnHoverExit(Hand inHand, InputInfo inInfo)
        {
            ShowMuteAllSingleUserBtnHoverBg(false);
        }

        /// <summary>
        /// Invoked when a hand hovers onto the unmute all button
        /// </summary>
        /// <param name="inHand"> Which hand hover enter the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnUnMuteAllSingleUserBtnHoverEnter(Hand inHand, InputInfo inInfo)
        {
            ShowMuteAllSingleUserBtnHoverBg(true);
        }

        /// <summary>
        /// Invoked when a hand leaves the unmute all button
        /// </summary>
        /// <param name="inHand"> Which hand hover exit the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnUnMuteAllSingleUserBtnHoverExit(Hand inHand, InputInfo inInfo)
        {
            ShowMuteAllSingleUserBtnHoverBg(false);
        }

        /// <summary>
        /// Forwards inShow to every non-null participant plate. Host plates are never highlighted.
        /// </summary>
        void ShowMuteAllSingleUserBtnHoverBg(bool inShow)
        {
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                if(null != item.Value)
                {
                    item.Value.ShowMuteBtnHoverBgGo(inShow);
                }
            }
        }

        /// <summary>
        /// Sets every participant plate to show its unlock-teleport button, the state that
        /// BeInformedSingleUserLockTeleportBtnPressUp counts as locked.
        /// </summary>
        public void OnLockTeleportAllBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][OnLockTeleportAllBtnPressUp][Enter]");
            if(userMenuControllers.Count > 0)
            {
                foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
                {
                    if(null != item.Value)
                    {
                        item.Value.SwitchToUnLockTeleportBtn();
                    }
                }
            }
            Debug.Log("[HostControlMenuView][OnLockTeleportAllBtnPressUp][Leave]");
        }

        /// <summary>
        /// Unlocks teleport on every plate and then also unlocks seats, because seat lock depends
        /// on teleport lock: OnLockToSeatAllBtnPressUp locks teleport as well.
        /// </summary>
        public void OnUnLockTeleportAllBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][OnUnLockTeleportAllBtnPressUp][Enter]");
            if(userMenuControllers.Count > 0)
            {
                foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
                {
                    if(null != item.Value)
                    {
                        item.Value.SwitchToLockTeleportBtn();
                    }
                }
            }
            // The seat plates are released and the seat group is set to its lock-to-seat-all view,
            // so it cannot stay showing unlock-all while teleport is free.
            OnUnLockToSeatAllBtnPressUp();
            SwitchToLockToSeatAllBtn();
            Debug.Log("[HostControlMenuView][OnUnLockTeleportAllBtnPressUp][Leave]");
        }

        /// <summary>
        /// Invoked when a hand hovers onto the lock teleport all button
        /// </summary>
        /// <param name="inHand"> Which hand hover enter the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnLockTeleportAllSingleUserBtnHoverEnter(Hand inHand, InputInfo inInfo)
        {
            // Lock and unlock teleport-all hovers share one column highlight across all
            // participant plates.
            ShowLockTeleportAllSingleUserBtnHoverBg(true);
        }

        /// <summary>
        /// Invoked when a hand leaves the lock teleport all button
        /// </summary>
        /// <param name="inHand"> Which hand hover exit the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnLockTeleportAllSingleUserBtnHoverExit(Hand inHand, InputInfo inInfo)
        {
            ShowLockTeleportAllSingleUserBtnHoverBg(false);
        }

        /// <summary>
        /// Invoked when a hand hovers onto the unlock teleport all button
        /// </summary>
        /// <param name="inHand"> Which hand hover enter the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnUnLockTeleportAllSingleUserBtnHoverEnter(Hand inHand, InputInfo inInfo)
        {
            ShowLockTeleportAllSingleUserBtnHoverBg(true);
        }

        /// <summary>
        /// Invoked when a hand leaves the unlock teleport all button
        /// </summary>
        /// <param name="inHand"> Which hand hover exit the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnUnLockTeleportAllSingleUserBtnHoverExit(Hand inHand, InputInfo inInfo)
        {
            ShowLockTeleportAllSingleUserBtnHoverBg(false);
        }
        
        /// <summary>
        /// Forwards the teleport highlight state to every non-null participant plate.
        /// </summary>
        void ShowLockTeleportAllSingleUserBtnHoverBg(bool inShow)
        {
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                if(null != item.Value)
                {
                    item.Value.ShowLockTeleportBtnHoverBgGo(inShow);
                }
            }
        }

        /// <summary>
        /// Sets every participant plate to show its unlock-share button. Sharing has no coupling to
        /// any other group.
        /// </summary>
        public void OnLockShareAllBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][OnLockShareAllBtnPressUp][Enter]");
            if(userMenuControllers.Count > 0)
            {
                foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
                {
                    if(null != item.Value)
                    {
                        item.Value.SwitchToUnLockShareBtn();
                    }
                }
            }
            Debug.Log("[HostControlMenuView][OnLockShareAllBtnPressUp][Leave]");
        }

        /// <summary>
        /// Every participant plate returns to its lock-share button.
        /// </summary>
        public void OnUnLockShareAllBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][OnUnLockShareAllBtnPressUp][Enter]");
            if(userMenuControllers.Count > 0)
            {
                foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
                {
                    if(null != item.Value)
                    {
                        item.Value.SwitchToLockShareBtn();
                    }
                }
            }
            Debug.Log("[HostControlMenuView][OnUnLockShareAllBtnPressUp][Leave]");
        }

        /// <summary>
        /// Invoked when a hand hovers onto the lock share all button
        /// </summary>
        /// <param name="inHand"> Which hand hover enter the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnLockShareAllSingleUserBtnHoverEnter(Hand inHand, InputInfo inInfo)
        {
            // Both share-all views drive the same sharing column highlight.
            ShowLockShareAllSingleUserBtnHoverBg(true);
        }

        /// <summary>
        /// Invoked when a hand leaves the lock share all button
        /// </summary>
        /// <param name="inHand"> Which hand hover exit the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnLockShareAllSingleUserBtnHoverExit(Hand inHand, InputInfo inInfo)
        {
            ShowLockShareAllSingleUserBtnHoverBg(false);
        }

        /// <summary>
        /// Invoked when a hand hovers onto the unlock share all button
        /// </summary>
        /// <param name="inHand"> Which hand hover enter the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnUnLockShareAllSingleUserBtnHoverEnter(Hand inHand, InputInfo inInfo)
        {
            ShowLockShareAllSingleUserBtnHoverBg(true);
        }

        /// <summary>
        /// Invoked when a hand leaves the unlock share all button
        /// </summary>
        /// <param name="inHand"> Which hand hover exit the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnUnLockShareAllSingleUserBtnHoverExit(Hand inHand, InputInfo inInfo)
        {
            ShowLockShareAllSingleUserBtnHoverBg(false);
        }
        
        /// <summary>
        /// Forwards the sharing highlight state to every non-null participant plate.
        /// </summary>
        void ShowLockShareAllSingleUserBtnHoverBg(bool inShow)
        {
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                if(null != item.Value)
                {
                    item.Value.ShowLockSharingBtnHoverBgGo(inShow);
                }
            }
        }

        /// <summary>
        /// Locks every participant to a seat, then locks teleport for everyone too, because seat
        /// lock also locks teleport.
        /// </summary>
        public void OnLockToSeatAllBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][OnLockToSeatAllBtnPressUp][Enter]");
            if(userMenuControllers.Count > 0)
            {
                foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
                {
                    if(null != item.Value)
                    {
                        item.Value.SwitchToUnLockToSeatBtn();
                    }
                }
            }
            // This runs the full teleport lock for all plates, then shows the unlock-teleport-all
            // view so the teleport group matches.
            OnLockTeleportAllBtnPressUp();
            SwitchToUnLockTeleportAllBtn();
            Debug.Log("[HostControlMenuView][OnLockToSeatAllBtnPressUp][Leave]");
        }

        /// <summary>
        /// Releases seat lock on every plate only. Teleport locks are left as they are.
        /// </summary>
        public void OnUnLockToSeatAllBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][OnUnLockToSeatAllBtnPressUp][Enter]");
            if(userMenuControllers.Count > 0)
            {
                foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
                {
                    if(null != item.Value)
                    {
                        item.Value.SwitchToLockToSeatBtn();
                    }
                }
            }
            Debug.Log("[HostControlMenuView][OnUnLockToSeatAllBtnPressUp][Leave]");
        }

        /// <summary>
        /// Invoked when a hand hovers onto the lock to seat all button
        /// </summary>
        /// <param name="inHand"> Which hand hover enter the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnLockToSeatAllSingleUserBtnHoverEnter(Hand inHand, InputInfo inInfo)
        {
            // Both seat-all views drive the same seat column highlight.
            ShowLockToSeatAllSingleUserBtnHoverBg(true);
        }

        /// <summary>
        /// Invoked when a hand leaves the lock to seat all button
        /// </summary>
        /// <param name="inHand"> Which hand hover exit the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnLockToSeatAllSingleUserBtnHoverExit(Hand inHand, InputInfo inInfo)
        {
            ShowLockToSeatAllSingleUserBtnHoverBg(false);
        }

        /// <summary>
        /// Invoked when a hand hovers onto the unlock to seat all button
        /// </summary>
        /// <param name="inHand"> Which hand hover enter the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnUnLockToSeatAllSingleUserBtnHoverEnter(Hand inHand, InputInfo inInfo)
        {
            ShowLockToSeatAllSingleUserBtnHoverBg(true);
        }

        /// <summary>
        /// Invoked when a hand leaves the unlock to seat all button
        /// </summary>
        /// <param name="inHand"> Which hand hover exit the button </param>
        /// <param name="inInfo"> Extra info about the input system </param>
        public void OnUnLockToSeatAllSingleUserBtnHoverExit(Hand inHand, InputInfo inInfo)
        {
            ShowLockToSeatAllSingleUserBtnHoverBg(false);
        }
        
        /// <summary>
        /// Forwards the seat highlight state to every non-null participant plate.
        /// </summary>
        void ShowLockToSeatAllSingleUserBtnHoverBg(bool inShow)
        {
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                if(null != item.Value)
                {
                    item.Value.ShowLockToSeatBtnHoverBgGo(inShow);
                }
            }
        }
        
        /// <summary>
        /// Show or hide the mute button background of every user plate
        /// </summary>
        /// <param name="inShow"> Show or hide it </param>
        public void ShowAllUserMuteBtnBgGo(bool inShow)
        {
            // Calls the same plate method as the mute hover helper, but is public, so other code
            // can drive the mute column highlight.
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                if(null != item.Value)
                {
                    item.Value.ShowMuteBtnHoverBgGo(inShow);
                }
            }
        }

        /// <summary>
        /// Show or hide the lock teleport button background of every user plate
        /// </summary>
        /// <param name="inShow"> Show or hide it </param>
        public void ShowAllUserLockTeleportBtnBgGo(bool inShow)
        {
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                if(null != item.Value)
                {
                    item.Value.ShowLockTeleportBtnHoverBgGo(inShow);
                }
            }
        }

        /// <summary>
        /// Show or hide the lock sharing button background of every user plate
        /// </summary>
        /// <param name="inShow"> Show or hide it </param>
        public void ShowAllUserLockSharingBtnBgGo(bool inShow)
        {
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                if(null != item.Value)
                {
                    item.Value.ShowLockSharingBtnHoverBgGo(inShow);
                }
            }
        }

        /// <summary>
        /// Show or hide the lock to seat button background of every user plate
        /// </summary>
        /// <param name="inShow"> Show or hide it </param>
        public void ShowAllUserLockToSeatBtnBgGo(bool inShow)
        {
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                if(null != item.Value)
                {
                    item.Value.ShowLockToSeatBtnHoverBgGo(inShow);
                }
            }
        }

        /// <summary>
        /// After a single mute, switches to unmute-all only when every non-null plate shows its
        /// unmute button. Otherwise the group is left as it is. With no participant plates the
        /// check passes at once.
        /// </summary>
        public void BeInformedSingleUserMuteBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][BeInformedSingleUserMuteBtnPressUp][Enter]");
            bool tempIsAllUnMuteBtnActive = true;
            // The scan stops at the first plate that still shows its mute button, because one is
            // enough to rule out all-muted.
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                if(null != item.Value && !item.Value.IsUnMuteBtnActive())
                {
                    tempIsAllUnMuteBtnActive = false;
                    break;
                }
            }
            Debug.Log("[HostControlMenuView][BeInformedSingleUserMuteBtnPressUp] tempIsAllUnMuteBtnActive : " + tempIsAllUnMuteBtnActive);
            if(tempIsAllUnMuteBtnActive)
            {
                SwitchToUnMuteAllBtn();
            }
            Debug.Log("[HostControlMenuView][BeInformedSingleUserMuteBtnPressUp][Leave]");
        }

        /// <summary>
        /// One user unmuted means not all are muted. An active unmute-all view is replaced by
        /// mute-all, while a partial view is left as it is.
        /// </summary>
        public void BeInformedSingleUserUnMuteBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][BeInformedSingleUserUnMuteBtnPressUp][Enter]");
            if(unMuteAllSingleUserBtnView.gameObject.activeSelf)
            {
                SwitchToMuteAllBtn();
            }
            Debug.Log("[HostControlMenuView][BeInformedSingleUserUnMuteBtnPressUp][Leave]");
        }

        /// <summary>
        /// Teleport version of the all-plates scan: unlock-teleport-all is shown only if every
        /// plate shows its unlock-teleport button.
        /// </summary>
        public void BeInformedSingleUserLockTeleportBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][BeInformedSingleUserLockTeleportBtnPressUp][Enter]");
            bool tempIsAllUnLockTeleportBtnActive = true;
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                if(null != item.Value && !item.Value.IsUnLockTeleportBtnActive())
                {
                    tempIsAllUnLockTeleportBtnActive = false;
                    break;
                }
            }
            Debug.Log("[HostControlMenuView][BeInformedSingleUserLockTeleportBtnPressUp] tempIsAllUnLockTeleportBtnActive : " + tempIsAllUnLockTeleportBtnActive);
            if(tempIsAllUnLockTeleportBtnActive)
            {
                SwitchToUnLockTeleportAllBtn();
            }
            Debug.Log("[HostControlMenuView][BeInformedSingleUserLockTeleportBtnPressUp][Leave]");
        }

        /// <summary>
        /// Drops an active unlock-teleport-all view to lock-all after one plate unlocks.
        /// </summary>
        public void BeInformedSingleUserUnLockTeleportBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][BeInformedSingleUserUnLockTeleportBtnPressUp][Enter]");
            if(unLockAllSingleUserTeleportBtnView.gameObject.activeSelf)
            {
                SwitchToLockTeleportAllBtn();
            }
            Debug.Log("[HostControlMenuView][BeInformedSingleUserUnLockTeleportBtnPressUp][Leave]");
        }

        /// <summary>
        /// Share version of the all-plates scan, using IsUnLockShareBtnActive.
        /// </summary>
        public void BeInformedSingleUserLockShareBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][BeInformedSingleUserLockShareBtnPressUp][Enter]");
            bool tempIsAllUnLockShareBtnActive = true;
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                if(null != item.Value && !item.Value.IsUnLockShareBtnActive())
                {
                    tempIsAllUnLockShareBtnActive = false;
                    break;
                }
            }
            Debug.Log("[HostControlMenuView][BeInformedSingleUserLockShareBtnPressUp] tempIsAllUnLockShareBtnActive : " + tempIsAllUnLockShareBtnActive);
            if(tempIsAllUnLockShareBtnActive)
            {
                SwitchToUnLockShareAllBtn();
            }
            Debug.Log("[HostControlMenuView][BeInformedSingleUserLockShareBtnPressUp][Leave]");
        }

        /// <summary>
        /// Drops an active unlock-share-all view to lock-all after one plate unlocks sharing.
        /// </summary>
        public void BeInformedSingleUserUnLockShareBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][BeInformedSingleUserUnLockShareBtnPressUp][Enter]");
            if(unLockAllSingleUserShareBtnView.gameObject.activeSelf)
            {
                SwitchToLockShareAllBtn();
            }
            Debug.Log("[HostControlMenuView][BeInformedSingleUserUnLockShareBtnPressUp][Leave]");
        }

        /// <summary>
        /// Seat version of the all-plates scan, using IsUnLockToSeatBtnActive.
        /// </summary>
        public void BeInformedSingleUserLockToSeatBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][BeInformedSingleUserLockToSeatBtnPressUp][Enter]");
            bool tempIsAllUnLockToSeatBtnActive = true;
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                if(null != item.Value && !item.Value.IsUnLockToSeatBtnActive())
                {
                    tempIsAllUnLockToSeatBtnActive = false;
                    break;
                }
            }
            Debug.Log("[HostControlMenuView][BeInformedSingleUserLockToSeatBtnPressUp] tempIsAllUnLockToSeatBtnActive : " + tempIsAllUnLockToSeatBtnActive);
            if(tempIsAllUnLockToSeatBtnActive)
            {
                SwitchToUnLockToSeatAllBtn();
            }
            Debug.Log("[HostControlMenuView][BeInformedSingleUserLockToSeatBtnPressUp][Leave]");
        }

        /// <summary>
        /// Drops an active unlock-to-seat-all view to lock-all after one plate is released.
        /// </summary>
        public void BeInformedSingleUserUnLockToSeatBtnPressUp()
        {
            Debug.Log("[HostControlMenuView][BeInformedSingleUserUnLockToSeatBtnPressUp][Enter]");
            if(unLockAllSingleUserToSeatBtnView.gameObject.activeSelf)
            {
                SwitchToLockToSeatAllBtn();
            }
            Debug.Log("[HostControlMenuView][BeInformedSingleUserUnLockToSeatBtnPressUp][Leave]");
        }

        /// <summary>
        /// Each three-view switch activates one view and deactivates the other two, so only one
        /// view of a group is visible after any call.
        /// </summary>
        public void SwitchToMuteAllBtn()
        {
            muteAllSingleUserBtnView.gameObject.SetActive(true);
            unMuteAllSingleUserBtnView.gameObject.SetActive(false);
            partialMuteAllSingleUserBtnView.gameObject.SetActive(false);
        }

        public void SwitchToUnMuteAllBtn()
        {
            unMuteAllSingleUserBtnView.gameObject.SetActive(true);
            muteAllSingleUserBtnView.gameObject.SetActive(false);
            partialMuteAllSingleUserBtnView.gameObject.SetActive(false);
        }

        public void SwitchToPartialMuteStatusBtn()
        {
            partialMuteAllSingleUserBtnView.gameObject.SetActive(true);
            unMuteAllSingleUserBtnView.gameObject.SetActive(false);
            muteAllSingleUserBtnView.gameObject.SetActive(false);
        }

        /// <summary>
        /// Teleport group switch, keeping the same one-of-three rule as the mute switches.
        /// </summary>
        public void SwitchToLockTeleportAllBtn()
        {
            unLockAllSingleUserTeleportBtnView.gameObject.SetActive(false);
            lockAllSingleUserTeleportBtnView.gameObject.SetActive(true);
            partialLockAllSingleUserTeleportBtnView.gameObject.SetActive(false);
        }

        public void SwitchToUnLockTeleportAllBtn()
        {
            lockAllSingleUserTeleportBtnView.gameObject.SetActive(false);
            unLockAllSingleUserTeleportBtnView.gameObject.SetActive(true);
            partialLockAllSingleUserTeleportBtnView.gameObject.SetActive(false);
        }

        public void SwitchToPartialLockTeleportStatusBtn()
        {
            partialLockAllSingleUserTeleportBtnView.gameObject.SetActive(true);
            unLockAllSingleUserTeleportBtnView.gameObject.SetActive(false);
            lockAllSingleUserTeleportBtnView.gameObject.SetActive(false);
        }

        public void SwitchToLockShareAllBtn()
        {
            unLockAllSingleUserShareBtnView.gameObject.SetActive(false);
            lockAllSingleUserShareBtnView.gameObject.SetActive(true);
            partialLockAllSingleUserShareBtnView.gameObject.SetActive(false);
        }

        public void SwitchToUnLockShareAllBtn()
        {
            lockAllSingleUserShareBtnView.gameObject.SetActive(false);
            unLockAllSingleUserShareBtnView.gameObject.SetActive(true);
            partialLockAllSingleUserShareBtnView.gameObject.SetActive(false);
        }

        public void SwitchToPartialLockShareStatusBtn()
        {
            lockAllSingleUserShareBtnView.gameObject.SetActive(false);
            unLockAllSingleUserShareBtnView.gameObject.SetActive(false);
            partialLockAllSingleUserShareBtnView.gameObject.SetActive(true);
        }

        public void SwitchToLockToSeatAllBtn()
        {
            unLockAllSingleUserToSeatBtnView.gameObject.SetActive(false);
            lockAllSingleUserToSeatBtnView.gameObject.SetActive(true);
            partialLockAllSingleUserToSeatBtnView.gameObject.SetActive(false);
        }

        public void SwitchToUnLockToSeatAllBtn()
        {
            lockAllSingleUserToSeatBtnView.gameObject.SetActive(false);
            unLockAllSingleUserToSeatBtnView.gameObject.SetActive(true);
            partialLockAllSingleUserToSeatBtnView.gameObject.SetActive(false);
        }

        public void SwitchToPartialLockToSeatStatusBtn()
        {
            lockAllSingleUserToSeatBtnView.gameObject.SetActive(false);
            unLockAllSingleUserToSeatBtnView.gameObject.SetActive(false);
            partialLockAllSingleUserToSeatBtnView.gameObject.SetActive(true);
        }

        /// <summary>
        /// Each feature switch flips one lock and unlock pair. None of them updates the room-wide
        /// pair; the PressUp handlers do that.
        /// </summary>
        public void SwitchToLockLaserPenBtn()
        {
            lockRoomLaserBtnGo.SetActive(true);
            unLockRoomLaserBtnGo.SetActive(false);
        }

        public void SwitchToUnLockLaserPenBtn()
        {
            lockRoomLaserBtnGo.SetActive(false);
            unLockRoomLaserBtnGo.SetActive(true);
        }

        public void SwitchToLockTeamNoteBtn()
        {
            lockRoomTeamNoteBtnGo.SetActive(true);
            unLockRoomTeamNoteBtnGo.SetActive(false);
        }

        public void SwitchToUnLockTeamNoteBtn()
        {
            lockRoomTeamNoteBtnGo.SetActive(false);
            unLockRoomTeamNoteBtnGo.SetActive(true);
        }

        public void SwitchToLock3dDrawBtn()
        {
            lockRoom3dDrawingBtnGo.SetActive(true);
            unLockRoom3dDrawingBtnGo.SetActive(false);
        }

        public void SwitchToUnLock3dDrawBtn()
        {
            lockRoom3dDrawingBtnGo.SetActive(false);
            unLockRoom3dDrawingBtnGo.SetActive(true);
        }

        public void SwitchToLockSnapshotBtn()
        {
            lockRoomSnapshotBtnGo.SetActive(true);
            unLockRoomSnapshotBtnGo.SetActive(false);
        }

        public void SwitchToUnLockSnapshotBtn()
        {
            lockRoomSnapshotBtnGo.SetActive(false);
            unLockRoomSnapshotBtnGo.SetActive(true);
        }

        public void SwitchToLockEmojiBtn()
        {
            lockRoomEmojiBtnGo.SetActive(true);
            unLockRoomEmojiBtnGo.SetActive(false);
        }

        public void SwitchToUnLockEmojiBtn()
        {
            lockRoomEmojiBtnGo.SetActive(false);
            unLockRoomEmojiBtnGo.SetActive(true);
        }

        /// <summary>
        /// Keeps the width and sets the height to 0.125 per participant plate. For example, 5
        /// plates give 0.625, and an empty list collapses to 0.
        /// </summary>
        public void ReCalculatePanelSize()
        {
            participantScrollRectRoot.sizeDelta = new Vector2(participantScrollRectRoot.sizeDelta.x,
                                                    oneSingleUserHeight * userMenuControllers.Count); 
        }

        /// <summary>
        /// Same sizing for the host content rect, based on the host plate count.
        /// </summary>
        public void ReCalculateHostUserPanelSize()
        {
            hostUserScrollRectRoot.sizeDelta = new Vector2(hostUserScrollRectRoot.sizeDelta.x,
                                                    oneSingleUserHeight * hostUserMenuControllers.Count);
        }
        
        /// <summary>
        /// Activates or deactivates the loading UI directly.
        /// </summary>
        public void ShowLoadingUi(bool inShow)
        {
            loadingUiGo.SetActive(inShow);
        }

        /// <summary>
        /// Runs once from Awake, so the labels keep the language that was active at that time.
        /// Unassigned labels and null array entries are skipped.
        /// </summary>
        void SetupL10nLabels()
        {
            if(null != userNameLabel)
            {
                userNameLabel.text = LanguageManager.Instance.GetTextValue("STRING_HostControlMenu_UserNameLabel");
            }
            if(null != allUsersLabel)
            {
                allUsersLabel.text = LanguageManager.Instance.GetTextValue("STRING_HostControlMenu_AllUsersLabel");
            }
            // Every assigned guest tab text gets the same localized string. The host tab array
            // below is handled the same way with its own key.
            if(null != guestUserListTabTexts)
            {
                for(int i = 0;i < guestUserListTabTexts.Length;i++)
                {
                    if(null != guestUserListTabTexts[i])
                    {
                        guestUserListTabTexts[i].text = LanguageManager.Instance.GetTextValue("STRING_HostControlMenu_GuestUserTabLabel");
                    }
                }
            }
            if(null != hostUserListTabTexts)
            {
                for(int i = 0;i < hostUserListTabTexts.Length;i++)
                {
                    if(null != hostUserListTabTexts[i])
                    {
                        hostUserListTabTexts[i].text = LanguageManager.Instance.GetTextValue("STRING_HostControlMenu_HostUserTabLabel");
                    }
                }
            }
        }

        /// <summary>
        /// Applies per-user states from inData to participant plates whose id is a key in it.
        /// Entries for ids without a plate are ignored, and plates without an entry are not
        /// changed.
        /// </summary>
        public void UpdateIndividualUsersView(Dictionary<string, HostControlIndividualUserData> inData)
        {
            foreach (KeyValuePair<string, HostControlSingleUserMenuController> item in userMenuControllers)
            {
                if(inData.ContainsKey(item.Key))
                {
                    Debug.Log("[HostControlMenuView][UpdateIndividualUsersView] try to update user : " + item.Key);
                    item.Value.UpdateButtonStatus(inData[item.Key]);
                }
            }
        }

        /// <summary>
        /// Sets CanClick on the lock and unlock views of all four groups together. The partial
        /// views are left as they are.
        /// </summary>
        void SetLockAllSingleUsersButtonCanClick(bool inCanClick)
        {
            muteAllSingleUserBtnView.CanClick = inCanClick;
            unMuteAllSingleUserBtnView.CanClick = inCanClick;

            lockAllSingleUserTeleportBtnView.CanClick = inCanClick;
            unLockAllSingleUserTeleportBtnView.CanClick = inCanClick;
			
            lockAllSingleUserShareBtnView.CanClick = inCanClick;
            unLockAllSingleUserShareBtnView.CanClick = inCanClick;

            lockAllSingleUserToSeatBtnView.CanClick = inCanClick;
            unLockAllSingleUserToSeatBtnView.CanClick = inCanClick;
        }

        /// <summary>
        /// Shows the host list and hides the participant list, then points the shared scroller at
        /// the host scroll bar and resets it on the next frame.
        /// </summary>
        public void OnHostUserTabBtnClick()
        {
            hostUserTabGo.SetActive(true);
            participantUserTabGo.SetActive(false);

            participantUserTabDeactiveBtn.SetActive(true);
            participantUserTabActiveBtn.SetActive(false);

            scroller.AssignScrollBar(hostUserScrollBarHelper);
            DelayScrollHostListToInitPos();

            // The lock-all buttons are hidden on this tab because they act only on participant
            // plates.
            ShowIndividualLockAllBtns(false);
        }

        /// <summary>
        /// Participant counterpart of OnHostUserTabBtnClick: it swaps the tabs, retargets the
        /// scroller, resets the scroll and shows the lock-all buttons again.
        /// </summary>
        public void OnParticipantTabBtnClick()
        {
            hostUserTabGo.SetActive(false);
            participantUserTabGo.SetActive(true);

            hostUserTabDeactiveBtn.SetActive(true);
            hostUserTabActiveBtn.SetActive(false);

            scroller.AssignScrollBar(participantScrollBarHelper);
            DelayScrollToInitPos();

            ShowIndividualLockAllBtns(true);
        }

        /// <summary>
        /// Does nothing if the root is not assigned.
        /// </summary>
        void ShowIndividualLockAllBtns(bool inShow)
        {
            if(null != individualLockAllBtnsRoot)
            {
                individualLockAllBtnsRoot.SetActive(inShow);
            }
        }

        /// <summary>
        /// Adds up frame times until more than 0.5 seconds have passed, then hides both add-one
        /// animations. At 60 fps that takes 31 frames, about 0.517 seconds.
        /// </summary>
        IEnumerator DelayDisableAddOneGo()
        {
            float tempTimer = 0.0f;
            // The timer uses scaled Time.deltaTime, so a time scale of 0 keeps the animation
            // visible.
            while(tempTimer <= 0.5f)
            {
                tempTimer += Time.deltaTime;
                yield return null;
            }
            addOneParticipantAnim.SetActive(false);
            addOneHostAnim.SetActive(false);
        }

        /// <summary>
        /// Shows only the host add-one animation and restarts the hide timer. The earlier timer is
        /// stopped first, so it cannot hide this new animation before its half second.
        /// </summary>
        public void PlayAddOneOnHostTab()
        {
            addOneParticipantAnim.SetActive(false);
            addOneHostAnim.SetActive(true);
            // Example: a host is added at 0 s and another at 0.4 s. The first timer is stopped,
            // and the animation hides at about 0.9 s instead of 0.5 s.
            if(null != delayDisableAddOneGoCoroutine)
            {
                StopCoroutine(delayDisableAddOneGoCoroutine);
                delayDisableAddOneGoCoroutine = null;
            }
            delayDisableAddOneGoCoroutine = StartCoroutine(DelayDisableAddOneGo());
        }

        /// <summary>
        /// Participant counterpart of PlayAddOneOnHostTab. It hides the host animation, so only one
        /// add-one animation is visible at a time.
        /// </summary>
        public void PlayAddOneOnParticipantTab()
        {
            addOneParticipantAnim.SetActive(true);
            addOneHostAnim.SetActive(false);
            if(null != delayDisableAddOneGoCoroutine)
            {
                StopCoroutine(delayDisableAddOneGoCoroutine);
                delayDisableAddOneGoCoroutine = null;
            }
            delayDisableAddOneGoCoroutine = StartCoroutine(DelayDisableAddOneGo());
        }
    }
}
