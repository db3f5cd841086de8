/*
 * Drives the host-control panel, which shows one row per other online user (hosts in one list,
 * participants in another), a separate row for the local user, and room-wide lock buttons.
 * Initialize must run first: it picks either the host-mode or the guest-mode set of list roots,
 * scroll helpers and self row, and every later call works on that chosen set. Rows are created and
 * removed one at a time and kept in a table keyed by profile id. Lock states flow in from callers
 * and are pushed onto the rows and room buttons. The per-user and "lock all" button states are
 * then derived from the rows.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.HostControl;
using VRMeeting.HostControl;
using VRMeeting.NewLobby;
using VRMeeting.PDS.UI.Panel.HostControl;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using VRMeeting.Users;
using TMPro;
using VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSPanelHostControlView : PDSUiStackObjView
    {
        [SerializeField] private GameObject hostItemPrefab;
        [SerializeField] private RectTransform hostItemRoot;
        [SerializeField] private SingleContentRectScrollBarHelper hostUserScrollBarHelper;
        [SerializeField] private GameObject participantItemPrefab;
        [SerializeField] private RectTransform participantItemRoot;
        [SerializeField] private SingleContentRectScrollBarHelper participantScrollBarHelper;
        [SerializeField] private PDSHostControlHostItem selfHostItem;
        [SerializeField] private GameObject roomBtnRoot;
        [SerializeField] private GameObject hostModeHostListRoot;
        [SerializeField] private RectTransform hostModeHostItemRoot;
        [SerializeField] private SingleContentRectScrollBarHelper hostModeHostUserScrollBarHelper;
        [SerializeField] private GameObject hostModeParticipantListRoot;
        [SerializeField] private RectTransform hostModeParticipantItemRoot;
        [SerializeField] private SingleContentRectScrollBarHelper hostModeParticipantScrollBarHelper;
        [SerializeField] private PDSHostControlHostItem hostModeSelfHostItem;
        [SerializeField] private GameObject guestModeHostListRoot;
        [SerializeField] private RectTransform guestModeHostItemRoot;
        [SerializeField] private SingleContentRectScrollBarHelper guestModeHostUserScrollBarHelper;
        [SerializeField] private GameObject guestModeParticipantListRoot;
        [SerializeField] private RectTransform guestModeParticipantItemRoot;
        [SerializeField] private SingleContentRectScrollBarHelper guestModeParticipantScrollBarHelper;
        [SerializeField] private PDSHostControlHostItem guestModeSelfHostItem;
        [SerializeField] private TextMeshProUGUI hostStatusBarText;
        [SerializeField] private TextMeshProUGUI participantStatusBarText;
        [SerializeField] private GameObject lockAllBtnObj;
        [SerializeField] private InteractButton hostCodeDialogBtn;
        [SerializeField] private TextMeshProUGUI inRoomUserNumberText;
        [SerializeField] private TextMeshProUGUI roomCapacityInfoText;

        /// <summary>
        /// Room-wide lock buttons keyed by the command they send. The table is filled once in
        /// Awake, and a second button with the same command is logged and left out.
        /// </summary>
        private Dictionary<HostControlCommand, PDSPanelHostControlLockBtn> lockBtnTable = new Dictionary<HostControlCommand, PDSPanelHostControlLockBtn>();
        /// <summary>
        /// Rows for other users keyed by profile id. The local user's row lives in selfHostItem and
        /// is never in this table.
        /// </summary>
        private Dictionary<string, PDSHostControlHostItem> hostItemTable = new Dictionary<string, PDSHostControlHostItem>();
        private const string capacityKey = "STRING_HostControlMenu_RoomCapacity";
        private const string youKey = "STRING_HostControl_You";
        /// <summary>
        /// Height of one list row. UpdateAllUserItem multiplies it by the row count to size each
        /// list's content rect.
        /// </summary>
        private const float oneSingleUserHeight = 60.0f;

        /// <summary>
        /// Builds the lock button table here so that it is ready before Initialize attaches
        /// listeners to it.
        /// </summary>
        private void Awake()
        {
            EventBus.StartListeningEvent<HostControlUpdateUiUserListOrderEvent>(OnHostControlUpdateUiUserListOrderEvent);
            SetupLockBtns();
        }

        /// <summary>
        /// Unsubscribes the handler added in Awake, so the event bus does not call into a destroyed
        /// view.
        /// </summary>
        private void OnDestroy()
        {
            EventBus.StopListeningEvent<HostControlUpdateUiUserListOrderEvent>(OnHostControlUpdateUiUserListOrderEvent);
        }

        private void SetupLockBtns()
        {
            // GetComponentsInChildren without includeInactive skips inactive children, so a lock
            // button under an inactive object at Awake time is never registered.
            foreach (PDSPanelHostControlLockBtn lockBtn in roomBtnRoot.GetComponentsInChildren<PDSPanelHostControlLockBtn>())
            {
                HostControlCommand command = lockBtn.TriggerCommand;
                if (!lockBtnTable.ContainsKey(command))
                {
                    lockBtnTable.Add(command, lockBtn);
                }
                else
                {
                    Debug.LogError("Duplicate lock button command:" + command.ToString() + " lockBtn:" + lockBtn.name);
                }
            }
        }

        /// <summary>
        /// Applies the same interactable state to the lock buttons on every user row and to every
        /// room lock button. The local user's row is not affected.
        /// </summary>
        public void SetLockButtonEnable(bool isEnable)
        {
            foreach (var hostItem in hostItemTable)
            {
                PDSHostControlHostItem item = hostItem.Value;
                // The Unity null check also catches rows whose GameObject has already been
                // destroyed.
                if(item == null)
                {
                    continue;
                }

                item.SetLockBtnEnable(isEnable);
            }
            foreach (var lockBtn in lockBtnTable)
            {
                lockBtn.Value.SetEnable(isEnable);
            }
        }

        public void SetScrollEnable(bool isEnable)
        {
            if (null != participantScrollBarHelper)
            {
                participantScrollBarHelper.SetEnable(isEnable);
            }

            if(null != hostUserScrollBarHelper)
            {
                hostUserScrollBarHelper.SetEnable(isEnable);
            }
        }

        /// <summary>
        /// Waits one frame so the resized content rects from UpdateAllUserItem are laid out, then
        /// scrolls both lists back to position 0 and redraws their scroll bars.
        /// </summary>
        private IEnumerator DelayScrollToInitPosCoroutine()
        {
            yield return null;
            if (null != participantScrollBarHelper)
            {
                participantScrollBarHelper.SetScrollValue(0.0f);
                participantScrollBarHelper.RefreshScrollBar();
            }

            if (null != hostUserScrollBarHelper)
            {
                hostUserScrollBarHelper.SetScrollValue(0.0f);
                hostUserScrollBarHelper.RefreshScrollBar();
            }
        }

        /// <summary>
        /// In a personal office the room lock buttons are hidden and get no listener. Otherwise
        /// each one forwards clicks to callbackFunc and learns whether the local user is a host.
        /// </summary>
        public void Initialize(User me, bool isHost, bool isPersonalOffice, System.Action<HostControlCommand> callbackFunc)
        {
            if (isPersonalOffice)
            {
                roomBtnRoot.SetActive(false);
            }
            else
            {
                foreach (var lockBtn in lockBtnTable)
                {
                    PDSPanelHostControlLockBtn lockItem = lockBtn.Value;
                    lockItem.AddEventListener(callbackFunc);
                    lockItem.IsHostMode = isHost;
                }
            }
            hostModeHostListRoot.SetActive(isHost);
            hostModeParticipantListRoot.SetActive(isHost);
            guestModeHostListRoot.SetActive(!isHost);
            guestModeParticipantListRoot.SetActive(!isHost);

            // Repoints the working root, scroll helper and self-row fields at the mode-specific
            // objects. Rows created later go under these roots, and SetScrollEnable and
            // UpdateAllUserItem act on them.
            if (isHost)
            {
                hostItemRoot = hostModeHostItemRoot;
                hostUserScrollBarHelper = hostModeHostUserScrollBarHelper;
                participantItemRoot = hostModeParticipantItemRoot;
                participantScrollBarHelper = hostModeParticipantScrollBarHelper;
                selfHostItem = hostModeSelfHostItem;
            }
            else
            {
                hostItemRoot = guestModeHostItemRoot;
                hostUserScrollBarHelper = guestModeHostUserScrollBarHelper;
                participantItemRoot = guestModeParticipantItemRoot;
                participantScrollBarHelper = guestModeParticipantScrollBarHelper;
                selfHostItem = guestModeSelfHostItem;
            }
            selfHostItem.SetupData(me);
            // The local user's own row never offers lock toggles.
            selfHostItem.SetLockEnable(false);
            hostStatusBarText.gameObject.SetActive(isHost);
            participantStatusBarText.gameObject.SetActive(!isHost);
            lockAllBtnObj.SetActive(isHost);
        }

        public void SetHostCodeBtnActive(bool isActive)
        {
            if(hostCodeDialogBtn.gameObject.activeSelf != isActive)
            {
                hostCodeDialogBtn.gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// The collider is only toggled while the button is shown. A call made while it is hidden
        /// changes nothing.
        /// </summary>
        public void SetHostCodeBtnEnable(bool isEnable)
        {
            if (hostCodeDialogBtn.gameObject.activeSelf)
            {
                hostCodeDialogBtn.SetColliderEnable(isEnable);
            }
        }

        private void OnHostControlUpdateUiUserListOrderEvent(HostControlUpdateUiUserListOrderEvent inEvent)
        {
            Debug.Log($"[PDSPanelHostControlView][OnHostControlUpdateUiUserListOrderEvent]");
        }

        /// <summary>
        /// Only rows whose id is present in inData are updated. Entries for users with no row are
        /// ignored. Each row gets four lock flags: mute, teleport, seat and share.
        /// </summary>
        public void UpdateIndividualUsersView(Dictionary<string, HostControlIndividualUserData> inData)
        {
            foreach (var hostItem in hostItemTable)
            {
                if (inData.ContainsKey(hostItem.Key))
                {
                    Debug.Log("[PDSPanelHostControlView][UpdateIndividualUsersView] try to update user : " + hostItem.Key);
                    PDSHostControlHostItem item = hostItem.Value;
                    HostControlIndividualUserData userData = inData[hostItem.Key];
                    item.SetLockBtnLocked(HostControlCommand.LockUseMic, userData.IsMute);
                    item.SetLockBtnLocked(HostControlCommand.LockTeleport, userData.IsLockTeleport);
                    item.SetLockBtnLocked(HostControlCommand.LockToSeat, userData.IsLockToSeat);
                    item.SetLockBtnLocked(HostControlCommand.LockShare, userData.IsLockShare);
                }
            }
        }

        public void ForceUpdateAllIndividualLockStatus(string inUserId, HostControlCommand command, bool inLock)
        {
            Debug.Log($"[PDSPanelHostControlView][ForceUpdateAllIndividualLockStatus] User : {inUserId}, HostControlCommand : {command.ToString()}, lock : {inLock.ToString()}");
            if (HasUser(inUserId))
            {
                hostItemTable[inUserId].SetLockBtnLocked(command, inLock);
            }
        }

        /// <summary>
        /// Counts rows whose user is still online, split by the user's IsHost flag, and removes
        /// rows for users no longer online. It then sizes each list to count × 60, for example 3
        /// hosts giving a 180-unit-tall host list, and resets scrolling a frame later.
        /// </summary>
        public void UpdateAllUserItem()
        {
            int hostCount = 0;
            int participantCount = 0;
            List<string> cleanupIdList = new List<string>();

            foreach (var hostItem in hostItemTable)
            {
                bool isStillOnline = false;
                foreach (User user in VRMeetingDataManager.instance.UsersData.AllOnlineUsers)
                {
                    if(user.Profile.Id == hostItem.Key)
                    {
                        if (user.IsHost)
                        {
                            hostCount++;
                        }
                        else
                        {
                            participantCount++;
                        }
                        isStillOnline = true;
                        break;
                    }
                }

                if(!isStillOnline)
                {
                    Debug.LogError($"[PDSPanelHostControlView][UpdateAllUserItem] User id : {hostItem.Key} is not online, but it's in UI, try to remove it");
                    cleanupIdList.Add(hostItem.Key);
                }
            }

            // Removal happens after the loop because removing from a Dictionary while enumerating
            // it throws InvalidOperationException.
            foreach (string id in cleanupIdList)
            {
                RemoveUserItem(id);
            }

            hostItemRoot.sizeDelta = new Vector2(hostItemRoot.sizeDelta.x, oneSingleUserHeight * hostCount);
            participantItemRoot.sizeDelta = new Vector2(participantItemRoot.sizeDelta.x, oneSingleUserHeight * participantCount);
            StartCoroutine(DelayScrollToInitPosCoroutine());
        }

        public bool HasUser(string userId)
        {
            return hostItemTable.ContainsKey(userId);
        }

        /// <summary>
        /// The user goes to the host list if HostControlHelper.IsEnterpriseHost is true, and to the
        /// participant list otherwise. The row is bound to that list's scroll helper, and clicks on
        /// it report the user id, command and new lock state through clickEvent.
        /// </summary>
        public void CreateUserItem(User user, System.Action<string, HostControlCommand, bool> clickEvent, bool isLockable)
        {
            GameObject instantHostItem = null;
            SingleContentRectScrollBarHelper targetScrollBarHelper = null;
            if (HostControlHelper.IsEnterpriseHost(user))
            {
                instantHostItem = GameObject.Instantiate(hostItemPrefab);
                instantHostItem.transform.SetParent(hostItemRoot);
                targetScrollBarHelper = hostUserScrollBarHelper;
            }
            else
            {
                instantHostItem = GameObject.Instantiate(participantItemPrefab);
                instantHostItem.transform.SetParent(participantItemRoot);
                targetScrollBarHelper = participantScrollBarHelper;
            }
            // SetParent keeps the world transform by default, so scale, rotation and position are
            // reset to sit cleanly under the new root. SetAsFirstSibling puts the newest row at
            // the top.
            instantHostItem.transform.localScale = Vector3.one;
            instantHostItem.transform.localEulerAngles = Vector3.zero;
            instantHostItem.transform.localPosition = Vector3.zero;
            instantHostItem.transform.SetAsFirstSibling();

            PDSHostControlHostItem hostItem = instantHostItem.GetComponent<PDSHostControlHostItem>();
            hostItem.SetupData(user);
            hostItem.SetLockEnable(isLockable);
            hostItem.InitializeItem(targetScrollBarHelper);
            hostItem.AddEventListener(clickEvent);

            if (!hostItemTable.ContainsKey(user.Profile.Id))
            {
                hostItemTable.Add(user.Profile.Id, hostItem);
            }
            UpdateRoomUserNumber();
        }

        public void RemoveUserItem(string userId)
        {
            if (hostItemTable.ContainsKey(userId))
            {
                PDSHostControlHostItem item = hostItemTable[userId];
                // Destroy only takes effect at the end of the frame. Detaching first takes the row
                // out of its list right away.
                item.gameObject.transform.SetParent(null);
                GameObject.Destroy(item.gameObject);
                hostItemTable.Remove(userId);
                UpdateRoomUserNumber();
            }
            else
            {
                Debug.LogError($"[PDSPanelHostControlView][RemoveUserItem] Didn't find id : {userId}");
            }
        }

        /// <summary>
        /// Sets the "lock all" button for a command from how many non-host rows have that lock. For
        /// example, with 4 participants, 2 locked and isLockAll true, the button is partial. With
        /// all 4 locked it is locked. When isLockAll is false it is always unlocked. With 0 locked
        /// and isLockAll true it is partial.
        /// </summary>
        public void UpdateLockBtnStatus(HostControlCommand command, bool isLockAll)
        {
            Debug.Log("[PDSPanelHostControlView][UpdateLockBtnStatus]");
            if (!lockBtnTable.ContainsKey(command))
            {
                Debug.LogError($"Partial lock button not found! command:{command}");
                return;
            }
            // Only buttons of the lock-all subtype support a partial state. Any other button for
            // this command is logged and left as is.
            PDSPanelHostControlLockAllBtn partLockBtn = lockBtnTable[command] as PDSPanelHostControlLockAllBtn;
            if (partLockBtn == null)
            {
                Debug.LogError($"Locked button is not partial lock button! command:{command}");
                return;
            }

            int participantCount = 0;
            int lockCount = 0;
            foreach (var hostItem in hostItemTable)
            {
                PDSHostControlHostItem item = hostItem.Value;
                if (item != null && !item.IsHost)
                {
                    participantCount++;
                    if (item.IsLocked(command))
                    {
                        ++lockCount;
                    }
                }
            }

            Debug.Log($"[PDSPanelHostControlView][UpdateLockBtnStatus] command:{command} particiantCount:{participantCount} lockCount:{lockCount}");
            if (lockCount > 0)
            {
                if(!isLockAll)
                {
                    partLockBtn.SetLocked(false);
                }
                else if(lockCount == participantCount)
                {
                    partLockBtn.SetLocked(true);
                }
                else
                {
                    partLockBtn.SetPartialLocked(true);
                }
            }
            else
            {
                if (isLockAll)
                {
                    partLockBtn.SetPartialLocked(true);
                }
                else
                {
                    partLockBtn.SetLocked(false);
                }
            }
        }

        public void UpdateRoomLockBtnStatus(HostControlCommand command, bool isLocked)
        {
            if (lockBtnTable.ContainsKey(command))
            {
                lockBtnTable[command].SetLocked(isLocked);
            }
            else
            {
                Debug.LogError($"Lock button not found! command:{command}");
            }
            foreach (var hostItem in hostItemTable)
            {
                PDSHostControlHostItem item = hostItem.Value;
                if (item != null && !item.IsHost) // Only set non-host users since host is altready permanetly locked has full privilege by design
                {
                    item.SetLockBtnLocked(command, isLocked);
                }
            }

            // The local user's row is not in hostItemTable, so it is updated separately under the
            // same non-host rule.
            if (!selfHostItem.IsHost)
            {
                selfHostItem.SetLockBtnLocked(command, isLocked);
            }
        }

        /// <summary>
        /// Returns false when the user has no row.
        /// </summary>
        public bool CheckUserLockStatus(string userId, HostControlCommand command)
        {
            if (!hostItemTable.ContainsKey(userId))
            {
                return false;
            }

            return hostItemTable[userId].IsLocked(command);
        }

        /// <summary>
        /// The local user's row is not in the table, so it is never counted.
        /// </summary>
        public int GetUserCountByLockStatus(HostControlCommand command)
        {
            int count = 0;
            foreach (var hostItem in hostItemTable)
            {
                PDSHostControlHostItem item = hostItem.Value;
                if (item != null && !item.IsHost && item.IsLocked(command)) // Only count non-host users since host is altready permanetly locked has full privilege by design
                {
                    count++;
                }
            }
            return count;
        }

        private void UpdateRoomUserNumber()
        {
            // Adds one for the local user, whose row is kept outside the table. For example, 3
            // rows show 4.
            int userNum = null != hostItemTable ? hostItemTable.Count + 1 : 1;
            inRoomUserNumberText.text = userNum.ToString();
        }

        /// <summary>
        /// The localized string is used as a format pattern with the capacity as argument {0}.
        /// </summary>
        public void UpdateRoomCapacityInfo(int roomCapacityNum)
        {
            string capacityStr = SmartLocalization.LanguageManager.Instance.GetTextValue(capacityKey);
            // The view can't update right away, delay the text update by a couple of frames
            StartCoroutine(DelayUpdateText(roomCapacityInfoText, string.Format(capacityStr, roomCapacityNum)));
        }

        /// <summary>
        /// Waits two frames before writing. If the GameObject is deactivated or destroyed first,
        /// Unity stops the coroutine and the text keeps its old value.
        /// </summary>
        private IEnumerator DelayUpdateText(TMPro.TextMeshProUGUI textMesh, string textStr)
        {
            yield return null;
            yield return null;
            textMesh.text = textStr;
        }

        /// <summary>
        /// Replaces the name shown on the local user's row, set in Initialize from the profile,
        /// with the localized "you" label.
        /// </summary>
        public void UpdateSelfNameText()
        {
            string youStr = SmartLocalization.LanguageManager.Instance.GetTextValue(youKey);
            selfHostItem.UpdateNameText(youStr);
        }
    }
}
