/*
 * Keeps a content window's status bar showing the right controls. Most controls come in pairs,
 * such as publish and unpublish, share and unshare, open and close scale menu, and request and
 * unrequest control, and the code switches between the two by activating one GameObject and
 * deactivating its partner. It also recolours the bar for published or private state and fills
 * localized hint texts. Awake finds the PDSStatusBarBaseController on the same GameObject, and the
 * code reads the parent window and the lock-share flag through that controller. Event-bus
 * subscriptions made in Awake last until OnDestroy, while the big-screen share subscription lasts
 * only from OnEnable to OnDisable. In a personal file room every publish and cast control is kept
 * hidden, including after any later switch.
 */
using UnityEngine;
using cb = CommonComponent;
using qn = VRMeeting.Menu.InteractionMenu;
using cwpuui = VRMeeting.PDS.UI.ContentWindow;
using bsm = VRMeeting.PDSBigScreen;
using epuui = VRMeeting.Events.PDS.UI;
using CommonComponent;
using SmartLocalization;
using VRMeeting.Users;
using VRMeeting.Events.PDS;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.Multiplayer;
using VRMeeting.PDSBigScreen;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// Most members null-check their serialized references before use, so a prefab may leave many
    /// of them unassigned. The scale menu, the scale-ratio arrays and the cast submenu are used
    /// without checks and must be assigned. Subclasses override the virtual click handlers and
    /// hooks to add behaviour beyond these visual swaps.
    /// </summary>
    public class PDSStatusBarBaseView : MonoBehaviour
    {
        /// <summary>
        /// Written into the upper bar material's _BarColor property by ChangeBgToPrivateStyle;
        /// values set in the inspector replace these defaults.
        /// </summary>
        [SerializeField] protected Color privateBgColor = new Color(0.21176471f, 0.23529412f, 0.2627451f, 1f);
        /// <summary>
        /// Written into _BarColor by ChangeBgToPublishedStyle, the counterpart of privateBgColor.
        /// </summary>
        [SerializeField] protected Color publishedBgColor = new Color(0f, 0.7058824f, 0.88235295f, 1f);
        /// <summary>
        /// Toggled together by SetOwnerControlableBtnsEnable. Null entries are skipped.
        /// </summary>
        [SerializeField] private qn.InteractButton[] ownerControlableBtns;
        /// <summary>
        /// shareBtn opens the cast-to-screen submenu and unShareBtn closes it. The Switch methods
        /// keep at most one of them, or castToScreenBtnLock, visible at a time.
        /// </summary>
        [SerializeField] private qn.InteractButton shareBtn;
        [SerializeField] private qn.InteractButton unShareBtn;
        /// <summary>
        /// publishBtn and unPublishBtn form a pair that SwitchToPublishBtn and SwitchToUnPublishBtn
        /// swap. They only swap it when both are assigned.
        /// </summary>
        [SerializeField] protected qn.InteractButton publishBtn;
        [SerializeField] protected qn.InteractButton unPublishBtn;
        /// <summary>
        /// Shown by ShowUpSellBtns in place of publishBtn and unPublishBtn. The base click handler
        /// for it is empty.
        /// </summary>
        [SerializeField] protected qn.InteractButton publishBtnForUpSell;
        /// <summary>
        /// Lock variant of the publish pair. SwitchToPublishBtnLock shows it and both publish
        /// switches hide it.
        /// </summary>
        [SerializeField] protected qn.InteractButton publishBtnLock;
        [SerializeField] protected qn.InteractButton openScaleMenuBtn;
        [SerializeField] protected qn.InteractButton closeScaleMenuBtn;
        /// <summary>
        /// Mutually exclusive with barForRequester. SwitchToControlBar shows every entry and
        /// SwitchToRequesterBar hides them all.
        /// </summary>
        [SerializeField] protected GameObject[] controlBars;
        [SerializeField] protected GameObject barForRequester;
        [SerializeField] protected qn.InteractButton requestControlBtn;
        [SerializeField] protected qn.InteractButton unRequestControlBtn;
        /// <summary>
        /// Toggled directly by the scale-menu click handlers with no null check.
        /// OnOpenCastToBigScreenSubMenuClick reads its activeSelf to decide whether to close it.
        /// </summary>
        [SerializeField] protected GameObject scaleMenu;
        [SerializeField] protected qn.InteractButton castToScreenRootBtn;
        [SerializeField] protected qn.InteractButton castToScreenBtnForUpSell;
        [SerializeField] protected qn.InteractButton castToScreenBtnLock;
        /// <summary>
        /// Shown and hidden by the cast submenu click handlers. SetCastToScreenBtnToNormal and
        /// SetCastToScreenBtnEnable forward to it without a null check.
        /// </summary>
        [SerializeField] protected PDSSelectCastScreenSubMenuController castToScreenSubMenu;
        [SerializeField] private GameObject upperBarMesh;
        [SerializeField] private TMPro.TextMeshProUGUI ownerName;
        [SerializeField] private GameObject ownerNameBg;
        /// <summary>
        /// scaleRatioBtns and scaleRatioSelecteds are parallel arrays indexed by the UiScaleRatio
        /// ordinal. scaleRatioSelecteds must be at least as long as scaleRatioBtns, because
        /// SetScaleRatioSelected walks the first array's length and indexes both.
        /// </summary>
        [SerializeField] protected GameObject[] scaleRatioBtns;
        [SerializeField] protected GameObject[] scaleRatioSelecteds;
        /// <summary>
        /// Switched between the "BtnPublishedBg" and "BtnPrivateBg" colour groups by name.
        /// </summary>
        [SerializeField] private PDSUiStyleChanger btnStyleChanger;
        [SerializeField] private GameObject controlBarRootGo;
        /// <summary>
        /// Hidden by scaling it to zero rather than by deactivating it; see CanShowNumberLimitWarn.
        /// </summary>
        [SerializeField] private GameObject numberLimitWarningMsgGo;
        /// <summary>
        /// Protected so subclasses can read it directly. ShowRequestControlBarByPermanentStatus may
        /// hide this text's GameObject.
        /// </summary>
        [SerializeField] protected TMPro.TextMeshProUGUI titleText;
        /// <summary>
        /// These hint texts are all refilled by SetupL10nHintTexts at Start, on every language
        /// change and whenever the requester bar is shown.
        /// </summary>
        [SerializeField] private TMPro.TextMeshProUGUI openCastBtnHintText;
        [SerializeField] private TMPro.TextMeshProUGUI closeCastBtnHintText;
        [SerializeField] private TMPro.TextMeshProUGUI openCastBtnUpSellHintText;
        [SerializeField] private TMPro.TextMeshProUGUI publishBtnHintText;
        [SerializeField] private TMPro.TextMeshProUGUI unPublishBtnHintText;
        [SerializeField] private TMPro.TextMeshProUGUI publishBtnUpSellHintText;
        [SerializeField] private TMPro.TextMeshProUGUI openScaleMenuBtnHintText;
        [SerializeField] private TMPro.TextMeshProUGUI closeScaleMenuBtnHintText;
        [SerializeField] private TMPro.TextMeshProUGUI closeBtnHintText;
        [SerializeField] private TMPro.TextMeshProUGUI requestControlBtnHintText;
        [SerializeField] private TMPro.TextMeshProUGUI unRequestControlBtnHintText;
        /// <summary>
        /// Toggled by ShowOpenTutorialCardBtn only when its active state actually changes.
        /// </summary>
        [SerializeField] private GameObject openTutorialCardBtnGo;
        [SerializeField] private TMPro.TextMeshProUGUI openTutorialCardBtnHintText;
        /// <summary>
        /// Receives its own hint-text refresh from SetupL10nHintTexts. SetupButtonsByPaidType can
        /// make it remove its buttons.
        /// </summary>
        [SerializeField] private PDSStatusBarMirrorBtnsView mirrorBtnsView;

        /// <summary>
        /// The ordinal of each value, from 0 to 4, is the slot index in scaleRatioBtns and
        /// scaleRatioSelecteds. For example, FOUR is 3 and so selects slot 3. Reordering these
        /// values changes which slot each click marks.
        /// </summary>
        public enum UiScaleRatio
        {
            ZERO_POINT_FIVE,
            ONE,
            TWO,
            FOUR,
            EIGHT
        }

        /// <summary>
        /// Gives outside code the submenu so it can change per-screen cast buttons without going
        /// through this view.
        /// </summary>
        public PDSSelectCastScreenSubMenuController CastToScreenSubMenu
        {
            get
            {
                return castToScreenSubMenu;
            }
        }

        /// <summary>
        /// Gives outside code the mirror-button view.
        /// </summary>
        public PDSStatusBarMirrorBtnsView MirrorBtnsView
        {
            get
            {
                return mirrorBtnsView;
            }
        }

        /// <summary>
        /// Resolved from the same GameObject in Awake, and again in SetRequestControlBtnEnable if
        /// still null. It is protected, so a subclass may assign it before base Awake runs; Awake
        /// only looks it up when it is null.
        /// </summary>
        protected PDSStatusBarBaseController barController;

        /// <summary>
        /// Looked up from upperBarMesh on the first style change and then reused by both ChangeBg
        /// methods.
        /// </summary>
        private Renderer upperBarRenderer;

        /// <summary>
        /// Subclasses overriding this must call the base method, or the controller lookup, the
        /// personal-room hiding and the lifetime subscriptions are lost.
        /// </summary>
        protected virtual void Awake()
        {
            if (null == barController)
            {
                barController = this.GetComponent<PDSStatusBarBaseController>();
            }

            // A personal file room never shows publish, cast or share controls. Every later method
            // that turns one of these on checks isPersonal again and turns it back off.
            if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
            {
                publishBtn?.gameObject.SetActive(false);
                unPublishBtn?.gameObject.SetActive(false);
                publishBtnForUpSell?.gameObject.SetActive(false);
                publishBtnLock?.gameObject.SetActive(false);
                castToScreenRootBtn?.gameObject.SetActive(false);
                shareBtn?.gameObject.SetActive(false);
                unShareBtn?.gameObject.SetActive(false);
            }
            // These three subscriptions last for the object's whole lifetime and are matched in
            // OnDestroy. A disabled bar therefore still reacts to language, lock-share and
            // permanent-status changes.
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);

            EventBus.StartListeningEvent<HostControlBeRequestedToLockShareEvent>(OnHostControlBeRequestedToLockShare);

            EventBus.StartListeningEvent<VRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent>(OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent);
        }

        /// <summary>
        /// Runs once, after Awake, so the hint texts are filled at startup. After that they change
        /// only when a language change arrives or the requester bar is shown.
        /// </summary>
        protected virtual void Start()
        {
            SetupL10nHintTexts();
        }

        /// <summary>
        /// Subscribed only while the bar is enabled and released in OnDisable, so an inactive bar
        /// ignores share events from other windows.
        /// </summary>
        protected virtual void OnEnable()
        {
            EventBus.StartListeningEvent<epuui.ContentWindow.PDSContentWindowShareToBigScreenEvent>(OnPDSContentWindowShareToBigScreenEvent);
        }

        protected virtual void OnDisable()
        {
            EventBus.StopListeningEvent<epuui.ContentWindow.PDSContentWindowShareToBigScreenEvent>(OnPDSContentWindowShareToBigScreenEvent);
        }

        protected virtual void OnDestroy()
        {
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);

            EventBus.StopListeningEvent<HostControlBeRequestedToLockShareEvent>(OnHostControlBeRequestedToLockShare);

            EventBus.StopListeningEvent<VRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent>(OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent);
        }

        /// <summary>
        /// Only a language change is handled here; a null event or any other settings item does
        /// nothing.
        /// </summary>
        protected virtual void OnPDSSettingsChangedEvent(PDSSettingsChangedEvent inEvent)
        {
            if (inEvent != null && SettingsItemId.Language == inEvent.settingItemId)
            {
                SetupL10nHintTexts();
            }
        }

        /// <summary>
        /// Marks the parent window as focused when any bar button is pressed. Nothing happens if
        /// the controller or its parent window is missing.
        /// </summary>
        public virtual void OnBtnClickToMakeFocus()
        {
            if (null != barController && null != barController.ParentUiStackObj)
            {
                barController.ParentUiStackObj.IsFocus = true;
            }
        }

        /// <summary>
        /// In the base class clicking publish only swaps the visible button to unpublish;
        /// subclasses add the real publish work.
        /// </summary>
        public virtual void OnPublishBtnClick()
        {
            SwitchToUnPublishBtn();
        }

        /// <summary>
        /// In the base class this only swaps the visible button back to publish.
        /// </summary>
        public virtual void OnUnPublishBtnClick()
        {
            SwitchToPublishBtn();
        }

        /// <summary>
        /// Swaps the share button to its close state and shows the submenu. If the scale menu is
        /// open, it closes it so only one popup stays open. It then refreshes the per-screen cast
        /// buttons.
        /// </summary>
        public virtual void OnOpenCastToBigScreenSubMenuClick()
        {
            SwitchToCloseCastToScreenSubMenuBtn();
            if (null != castToScreenSubMenu)
            {
                castToScreenSubMenu.Show();
            }

            if (null != scaleMenu && scaleMenu.activeSelf)
            {
                OnCloseScaleMenuBtnClick();
            }

            // The as-cast yields null when the parent window is not a content-window controller,
            // and then the per-screen refresh is skipped.
            var tempContentWindow = barController.ParentUiStackObj as cwpuui.PDSContentWindowBaseController;
            if (null != tempContentWindow)
            {
                int tempNum = bsm.VRMeetingPDSBigScreenManager.instance.GetBigScreenNumber();
                // Screens this window already casts to are left untouched. Every other screen is
                // enabled only if nothing is sharing to it. For example, with 3 screens, this
                // window casting to screen 1 and another window sharing to screen 2: screen 0 is
                // enabled, screen 1 is unchanged and screen 2 is disabled.
                for (int i = 0; i < tempNum; ++i)
                {
                    if (!tempContentWindow.IsCastingToBigScreen(i))
                    {
                        bool tempIsSharing = bsm.VRMeetingPDSBigScreenManager.instance.IsBigScreenSharing(i);
                        SetCastToScreenBtnEnable(i, !tempIsSharing);
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the share button back to its open state and hides the submenu.
        /// </summary>
        public virtual void OnCloseCastToBigScreenSubMenuClick()
        {
            SwitchToOpenCastToScreenSubMenuBtn();
            if (null != castToScreenSubMenu)
            {
                Debug.Log("[PDSStatusBarBaseView][OnCloseCastToBigScreenSubMenuClick]");
                castToScreenSubMenu.Hide();
            }
        }

        /// <summary>
        /// Opening the scale menu closes an open cast submenu, mirroring the check in
        /// OnOpenCastToBigScreenSubMenuClick. scaleMenu must be assigned.
        /// </summary>
        public virtual void OnOpenScaleMenuBtnClick()
        {
            SwitchToCloseScaleMenuBtn();
            scaleMenu.SetActive(true);

            if (null != castToScreenSubMenu && castToScreenSubMenu.gameObject.activeSelf)
            {
                OnCloseCastToBigScreenSubMenuClick();
            }
        }

        /// <summary>
        /// Restores the open button and hides the menu. On05XBtnClick through On8XBtnClick also
        /// call this after every ratio pick.
        /// </summary>
        public virtual void OnCloseScaleMenuBtnClick()
        {
            SwitchToOpenScaleMenuBtn();
            scaleMenu.SetActive(false);
        }

        /// <summary>
        /// Each ratio click marks its slot as selected and closes the menu. In the base class the
        /// window's size itself is not changed here.
        /// </summary>
        public virtual void On05XBtnClick()
        {
            SetScaleRatioSelected(UiScaleRatio.ZERO_POINT_FIVE);
            OnCloseScaleMenuBtnClick();
        }

        public virtual void On1XBtnClick()
        {
            SetScaleRatioSelected(UiScaleRatio.ONE);
            OnCloseScaleMenuBtnClick();
        }

        public virtual void On2XBtnClick()
        {
            SetScaleRatioSelected(UiScaleRatio.TWO);
            OnCloseScaleMenuBtnClick();
        }

        public virtual void On4XBtnClick()
        {
            SetScaleRatioSelected(UiScaleRatio.FOUR);
            OnCloseScaleMenuBtnClick();
        }

        public virtual void On8XBtnClick()
        {
            SetScaleRatioSelected(UiScaleRatio.EIGHT);
            OnCloseScaleMenuBtnClick();
        }

        /// <summary>
        /// Empty hook for the upsell publish button; subclasses supply the behaviour.
        /// </summary>
        public virtual void OnPublishBtnForUpSellClick()
        {

        }

        /// <summary>
        /// Empty hook for the upsell cast button.
        /// </summary>
        public virtual void OnCastToScreenBtnForUpSellClick()
        {

        }

        /// <summary>
        /// Only swaps the visible button to unrequest; any real request is left to overrides.
        /// </summary>
        public virtual void OnRequestControlBtnClick()
        {
            Debug.Log("[PDSStatusBarBaseView][OnRequestControlBtnClick][Enter]");
            SwitchToUnRequestControlBtn();
            Debug.Log("[PDSStatusBarBaseView][OnRequestControlBtnClick][Leave]");
        }

        /// <summary>
        /// Goes back through SwitchToRequestControlBtn, so the owner-permission and lock-share
        /// checks run again.
        /// </summary>
        public virtual void OnUnRequestControlBtnClick()
        {
            Debug.Log("[PDSStatusBarBaseView][OnUnRequestControlBtnClick][Enter]");
            SwitchToRequestControlBtn();
            Debug.Log("[PDSStatusBarBaseView][OnUnRequestControlBtnClick][Leave]");
        }

        /// <summary>
        /// Passing true enables the buttons but leaves any that were deactivated by an earlier
        /// false call inactive. Passing false both disables and deactivates each button.
        /// </summary>
        public virtual void SetOwnerControlableBtnsEnable(bool inEnable)
        {
            if (null != ownerControlableBtns)
            {
                for (int i = 0; i < ownerControlableBtns.Length; ++i)
                {
                    if (null != ownerControlableBtns[i])
                    {
                        ownerControlableBtns[i].SetBtnEnable(inEnable);
                        if (!inEnable)
                        {
                            ownerControlableBtns[i].gameObject.SetActive(inEnable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empty hook; subclasses decide which UI only the owner sees.
        /// </summary>
        public virtual void ShowOwnerVisibleUis(bool inShow)
        {

        }

        /// <summary>
        /// Scaling to zero instead of calling SetActive keeps the object active, so its components
        /// and children keep running while it is invisible. Scale one restores it.
        /// </summary>
        public virtual void CanShowNumberLimitWarn(bool inShow)
        {
            if (null == numberLimitWarningMsgGo)
            {
                return;
            }

            if (inShow)
            {
                numberLimitWarningMsgGo.transform.localScale = Vector3.one;
            }
            else
            {
                numberLimitWarningMsgGo.transform.localScale = Vector3.zero;
            }
        }

        /// <summary>
        /// Instance IDs are compared so that a share event raised by this bar's own parent window
        /// is ignored. When any other window shares to a big screen, this bar returns its share
        /// button to the open-submenu state.
        /// </summary>
        private void OnPDSContentWindowShareToBigScreenEvent(epuui.ContentWindow.PDSContentWindowShareToBigScreenEvent inEvent)
        {
            if (null != barController && null != barController.ParentUiStackObj 
            && barController.ParentUiStackObj.gameObject.GetInstanceID() != inEvent.goId)
            {
                Debug.Log("[PDSStatusBarBaseView][OnPDSContentWindowShareToBigScreenEvent] Other content window share to big screen, need to switch self to unshare status");
                SwitchToOpenCastToScreenSubMenuBtn();
            }
        }

        /// <summary>
        /// Shows publish and hides unpublish, but only when both are assigned. The lock variant is
        /// hidden either way. In a personal room publish is hidden again right after being shown,
        /// leaving neither visible.
        /// </summary>
        public virtual void SwitchToPublishBtn()
        {
            Debug.Log("[PDSStatusBarBaseView][SwitchToPublishBtn]");
            if (null != publishBtn && null != unPublishBtn)
            {
                unPublishBtn.gameObject.SetActive(false);
                publishBtn.gameObject.SetActive(true);

                if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
                {
                    publishBtn.gameObject.SetActive(false);
                }
            }

            if (null != publishBtnLock)
            {
                publishBtnLock.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Mirror of SwitchToPublishBtn. It shows unpublish and hides publish and the lock variant,
        /// with the same personal-room override.
        /// </summary>
        public virtual void SwitchToUnPublishBtn()
        {
            Debug.Log("[PDSStatusBarBaseView][SwitchToUnPublishBtn]");
            if (null != publishBtn && null != unPublishBtn)
            {
                publishBtn.gameObject.SetActive(false);
                unPublishBtn.gameObject.SetActive(true);

                if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
                {
                    unPublishBtn.gameObject.SetActive(false);
                }
            }

            if (null != publishBtnLock)
            {
                publishBtnLock.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Toggles only the unpublish button, with no personal-room check and no change to its
        /// partner.
        /// </summary>
        public virtual void ShowUnPublishBtn(bool inShow)
        {
            if(null != unPublishBtn)
            {
                unPublishBtn.gameObject.SetActive(inShow);
            }
        }

        /// <summary>
        /// Sets shareBtn, unShareBtn and castToScreenBtnLock to the same visibility. shareBtn alone
        /// is then forced hidden in a personal room.
        /// </summary>
        public virtual void ShowCastToBigScreenBtn(bool inShow)
        {
            if (null != shareBtn)
            {
                shareBtn.gameObject.SetActive(inShow);

                if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
                {
                    shareBtn.gameObject.SetActive(false);
                }
            }

            if (null != unShareBtn)
            {
                unShareBtn.gameObject.SetActive(inShow);
            }

            if (null != castToScreenBtnLock)
            {
                castToScreenBtnLock.gameObject.SetActive(inShow);
            }
        }

        /// <summary>
        /// Hides both publish buttons and shows the lock variant instead, unless this is a personal
        /// room, where all three end up hidden.
        /// </summary>
        public virtual void SwitchToPublishBtnLock()
        {
            if (null != publishBtn && null != unPublishBtn)
            {
                publishBtn.gameObject.SetActive(false);
                unPublishBtn.gameObject.SetActive(false);
            }
            if (null != publishBtnLock)
            {
                publishBtnLock.gameObject.SetActive(true);

                if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
                {
                    publishBtnLock.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Idle share state: shareBtn is visible (hidden again in a personal room) and unShareBtn
        /// and the lock are hidden. The share-to-big-screen event handler also uses this state.
        /// </summary>
        public virtual void SwitchToOpenCastToScreenSubMenuBtn()
        {
            if (null != shareBtn)
            {
                shareBtn.gameObject.SetActive(true);

                if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
                {
                    shareBtn.gameObject.SetActive(false);
                }
            }
            if (null != unShareBtn)
            {
                unShareBtn.gameObject.SetActive(false);
            }

            if (null != castToScreenBtnLock)
            {
                castToScreenBtnLock.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Open-submenu state: only unShareBtn is shown, and in a personal room even that is
        /// hidden.
        /// </summary>
        public virtual void SwitchToCloseCastToScreenSubMenuBtn()
        {
            if (null != shareBtn)
            {
                shareBtn.gameObject.SetActive(false);
            }
            if (null != unShareBtn)
            {
                unShareBtn.gameObject.SetActive(true);

                if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
                {
                    unShareBtn.gameObject.SetActive(false);
                }
            }

            if (null != castToScreenBtnLock)
            {
                castToScreenBtnLock.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Locked share state: only castToScreenBtnLock is shown, and in a personal room none of
        /// the three are shown.
        /// </summary>
        public virtual void SwitchToOpenCastToScreenSubMenuLock()
        {
            if (null != shareBtn)
            {
                shareBtn.gameObject.SetActive(false);
            }
            if (null != unShareBtn)
            {
                unShareBtn.gameObject.SetActive(false);
            }

            if (null != castToScreenBtnLock)
            {
                castToScreenBtnLock.gameObject.SetActive(true);

                if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
                {
                    castToScreenBtnLock.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The open and close scale-menu buttons are swapped independently; either may be
        /// unassigned.
        /// </summary>
        public virtual void SwitchToOpenScaleMenuBtn()
        {
            if (null != closeScaleMenuBtn)
            {
                closeScaleMenuBtn.gameObject.SetActive(false);
            }
            if(null != openScaleMenuBtn)
            {
                openScaleMenuBtn.gameObject.SetActive(true);
            }
        }

        public virtual void SwitchToCloseScaleMenuBtn()
        {
            if (null != openScaleMenuBtn)
            {
                openScaleMenuBtn.gameObject.SetActive(false);
            }
            if(null != closeScaleMenuBtn)
            {
                closeScaleMenuBtn.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Hide request control button.
        /// </summary>
        public virtual void DeactiveRequestControlBtn()
        {
            Debug.Log("[PDSStatusBarBaseView][DeactiveRequestControlBtn][Enter]");
            if (null != requestControlBtn)
            {
                requestControlBtn.gameObject.SetActive(false);
            }
            Debug.Log("[PDSStatusBarBaseView][DeactiveRequestControlBtn][Leave]");
        }

        /// <summary>
        /// Permission defaults to allowed. It is denied only when the window has published data
        /// with an owner id, that owner is found online, and the owner's AllowPermissionRequest is
        /// false. When the owner is offline, the button is still shown. This method expects
        /// barController and its parent window to be set.
        /// </summary>
        public virtual void SwitchToRequestControlBtn()
        {
            Debug.Log("[PDSStatusBarBaseView][SwitchToRequestControlBtn][Enter]");
            bool tempOwnerAllowPermissionControl = true;

            if (barController.ParentUiStackObj.MyPublishedContentWindowData != null)
            {
                if (!string.IsNullOrEmpty(barController.ParentUiStackObj.MyPublishedContentWindowData.ownerId))
                {
                    //Get win post owner
                    User tempOwner = VRMeetingDataManager.instance.UsersData.GetOnlineUser(barController.ParentUiStackObj.MyPublishedContentWindowData.ownerId);

                    if (tempOwner != null)
                    {
                        tempOwnerAllowPermissionControl = tempOwner.AllowPermissionRequest;
                    }
                }
            }

            // Denied permission hides the request button and returns early, so unRequestControlBtn
            // keeps whatever state it had.
            if (tempOwnerAllowPermissionControl == false)
            {
                DeactiveRequestControlBtn();
                Debug.Log("[PDSStatusBarBaseView][SwitchToRequestControlBtn][Leave] tempOwnerAllowPermissionControl : " + tempOwnerAllowPermissionControl);
                return;
            }

            if (null != requestControlBtn)
            {
                requestControlBtn.gameObject.SetActive(true);

                // A visible request button is disabled while the controller reports lock-share.
                // The same rule applies in SetRequestControlBtnEnable and in the lock-share event
                // handler.
                if (barController.IsLockShare)
                {
                    requestControlBtn.SetBtnEnable(false);
                }
                else
                {
                    requestControlBtn.SetBtnEnable(true);
                }

                Debug.Log("[PDSStatusBarBaseView][SwitchToRequestControlBtn] requestControlBtn : " + requestControlBtn.gameObject.activeSelf);
            }

            if (null != unRequestControlBtn)
            {
                unRequestControlBtn.gameObject.SetActive(false);

                Debug.Log("[PDSStatusBarBaseView][SwitchToRequestControlBtn] unRequestControlBtn : " + unRequestControlBtn.gameObject.activeSelf);
            }
            Debug.Log("[PDSStatusBarBaseView][SwitchToRequestControlBtn][Leave]");
        }

        /// <summary>
        /// Shows unrequest and hides request, with no permission or lock-share check.
        /// </summary>
        public virtual void SwitchToUnRequestControlBtn()
        {
            Debug.Log("[PDSStatusBarBaseView][SwitchToUnRequestControlBtn][Enter]");
            if (null != requestControlBtn)
            {
                requestControlBtn.gameObject.SetActive(false);
            }
            if (null != unRequestControlBtn)
            {
                unRequestControlBtn.gameObject.SetActive(true);
            }
            Debug.Log("[PDSStatusBarBaseView][SwitchToUnRequestControlBtn][Leave]");
        }

        /// <summary>
        /// Passes through to the mirror view; nothing happens when none is assigned.
        /// </summary>
        public virtual void SwitchToOpenMirrowWindowBtn()
        {
            Debug.Log("[PDSStatusBarBaseView][SwitchToOpenMirrowWindowBtn][Enter]");
            if (null != mirrorBtnsView)
            {
                mirrorBtnsView.SwitchToOpenMirrorWindowBtn();
            }
            Debug.Log("[PDSStatusBarBaseView][SwitchToOpenMirrowWindowBtn][Leave]");
        }

        /// <summary>
        /// Enable the share btn.
        /// </summary>
        public virtual void SetShareBtnEnable(bool inEnable)
        {
            if (null != shareBtn)
            {
                shareBtn.SetBtnEnable(inEnable);
            }
        }

        /// <summary>
        /// Every slot is set on each call, so exactly one slot shows its selected marker. For
        /// example, TWO is 2, so with five slots index 2 shows its selected object and indexes 0,
        /// 1, 3 and 4 show their plain buttons. An ordinal beyond the array length leaves every
        /// slot unselected.
        /// </summary>
        public virtual void SetScaleRatioSelected(UiScaleRatio inScale)
        {
            Debug.Log("[PDSStatusBarBaseView][SetScaleRatioSelected] inScale : " + inScale.ToString());

            for (int i = 0; i < scaleRatioBtns.Length; ++i)
            {
                if (i == (int)inScale)
                {
                    scaleRatioBtns[i].SetActive(false);
                    scaleRatioSelecteds[i].SetActive(true);
                }
                else
                {
                    scaleRatioBtns[i].SetActive(true);
                    scaleRatioSelecteds[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// The background is only ever turned on here, and only for a non-empty name. A null or
        /// empty name still reaches the text component but leaves the background as it was.
        /// </summary>
        public virtual void SetOwnerName(string inStr)
        {
            if (null != ownerNameBg
                && !string.IsNullOrEmpty(inStr))
            {
                ownerNameBg.SetActive(true);
            }

            if (null != ownerName)
            {
                ownerName.text = inStr;
            }
        }

        /// <summary>
        /// Setting enabled off then on runs the component's disable and enable callbacks in one
        /// call without changing its text.
        /// </summary>
        public virtual void ReEnableOwnerName()
        {
            if (null != ownerName)
            {
                ownerName.enabled = false;
                ownerName.enabled = true;
            }
        }

        /// <summary>
        /// The new text is assigned while the component is disabled and then re-enabled, the same
        /// toggle ReEnableTitleText performs.
        /// </summary>
        public virtual void SetTitleText(string inStr)
        {
            if (null != titleText)
            {
                titleText.enabled = false;
                titleText.text = inStr;
                titleText.enabled = true;
            }
        }

        public virtual void ReEnableTitleText()
        {
            if (null != titleText)
            {
                titleText.enabled = false;
                titleText.enabled = true;
            }
        }

        /// <summary>
        /// Toggles the whole control-bar root, unlike SwitchToControlBar, which toggles the
        /// individual bars.
        /// </summary>
        public virtual void SetControlBarShow(bool inShow)
        {
            if (null != controlBarRootGo)
            {
                controlBarRootGo.SetActive(inShow);
            }
        }

        /// <summary>
        /// castToScreenSubMenu must be assigned; this call does not check it.
        /// </summary>
        public void SetCastToScreenBtnToNormal(int inScreenIndex)
        {
            castToScreenSubMenu.SetCastToScreenBtnToNormal(inScreenIndex);
        }

        public void SetCastToScreenBtnEnable(int inScreenIndex, bool inEnable)
        {
            castToScreenSubMenu.SetCastToScreenBtnEnable(inScreenIndex, inEnable);
        }

        /// <summary>
        /// The renderer is looked up once and reused. Reading Renderer.materials gives this
        /// renderer its own material instances, so writing _BarColor recolours only this bar and
        /// not others that share the material.
        /// </summary>
        public virtual void ChangeBgToPublishedStyle()
        {
            if (null == upperBarMesh)
            {
                Debug.Log("[PDSStatusBarBaseView][ChangeBgToPublishedStyle] upperBarMesh is null");
                return;
            }

            if(null == upperBarRenderer)
            {
                upperBarRenderer = upperBarMesh.GetComponent<Renderer>();
            }

            if (null == upperBarRenderer)
            {
                Debug.LogError("[PDSUiStackObjView][ChangeBgToPublishedStyle] upperBarRenderer is null and unable to find it");
                return;
            }
            if (null != upperBarRenderer && upperBarRenderer.materials.Length > 0 && null != upperBarRenderer.materials[0])
            {
                upperBarRenderer.materials[0].SetColor("_BarColor", publishedBgColor);
            }
        }

        /// <summary>
        /// Same steps as ChangeBgToPublishedStyle, but writes privateBgColor.
        /// </summary>
        public virtual void ChangeBgToPrivateStyle()
        {
            if (null == upperBarMesh)
            {
                Debug.Log("[PDSStatusBarBaseView][ChangeBgToPrivateStyle] upperBarMesh is null");
                return;
            }

            if (null == upperBarRenderer)
            {
                upperBarRenderer = upperBarMesh.GetComponent<Renderer>();
            }

            if (null == upperBarRenderer)
            {
                Debug.LogError("[PDSUiStackObjView][ChangeBgToPrivateStyle] upperBarRenderer is null and unable to find it");
                return;
            }
            if (null != upperBarRenderer && upperBarRenderer.materials.Length > 0 && null != upperBarRenderer.materials[0])
            {
                upperBarRenderer.materials[0].SetColor("_BarColor", privateBgColor);
            }
        }

        /// <summary>
        /// The group name must match a colour group configured on the style changer; nothing
        /// happens when no changer is assigned.
        /// </summary>
        public void ChangeBtnToPublishedStyle()
        {
            if (null != btnStyleChanger)
            {
                btnStyleChanger.SwitchColorGroup("BtnPublishedBg");
            }
        }

        public void ChangeBtnToPrivateStyle()
        {
            if (null != btnStyleChanger)
            {
                btnStyleChanger.SwitchColorGroup("BtnPrivateBg");
            }
        }

        /// <summary>
        /// Enables or disables the root cast button without changing whether it is visible.
        /// </summary>
        public virtual void SetCastRootBtnEnable(bool inEnable)
        {
            if (null != castToScreenRootBtn)
            {
                castToScreenRootBtn.SetBtnEnable(inEnable);
            }
        }

        /// <summary>
        /// Changes only whether publish can be clicked, not whether it is shown.
        /// </summary>
        public virtual void SetPublishBtnEnable(bool inEnable)
        {
            if (null != publishBtn)
            {
                publishBtn.SetBtnEnable(inEnable);

                Debug.Log("[PDSStatusBarBaseView][SetPublishBtnEnable] inEnable : " + inEnable + ", gameObject : " + gameObject.GetInstanceID());
            }
        }

        public virtual void SetUnPublishBtnEnable(bool inEnable)
        {
            if (null != unPublishBtn)
            {
                unPublishBtn.SetBtnEnable(inEnable);

                Debug.Log("[PDSStatusBarBaseView][SetUnPublishBtnEnable] inEnable : " + inEnable + ", gameObject : " + gameObject.GetInstanceID());
            }
        }

        public virtual void SetOpenScaleMenuBtnEnable(bool inEnable)
        {
            if (null != openScaleMenuBtn)
            {
                Debug.Log("[PDSStatusBarBaseView][SetOpenScaleMenuBtnEnable] inEnable : " + inEnable + ", gameObject : " + gameObject.GetInstanceID());

                openScaleMenuBtn.SetBtnEnable(inEnable);
            }
        }

        public virtual void SetCloseScaleMenuBtnEnable(bool inEnable)
        {
            if (null != closeScaleMenuBtn)
            {
                closeScaleMenuBtn.SetBtnEnable(inEnable);
            }
        }

        /// <summary>
        /// Replaces the publish and share pairs with their upsell variants, which are activated and
        /// enabled. In a personal room the upsell buttons are hidden as well, so no publish or cast
        /// button remains. The lock variants are not touched.
        /// </summary>
        public virtual void ShowUpSellBtns()
        {
            if (null != publishBtnForUpSell)
            {
                publishBtnForUpSell.gameObject.SetActive(true);
                publishBtnForUpSell.SetBtnEnable(true);
                if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
                {
                    publishBtnForUpSell.gameObject.SetActive(false);
                }
            }
            if (null != publishBtn)
            {
                publishBtn.gameObject.SetActive(false);
            }
            if (null != unPublishBtn)
            {
                unPublishBtn.gameObject.SetActive(false);
            }

            if (null != castToScreenBtnForUpSell)
            {
                castToScreenBtnForUpSell.gameObject.SetActive(true);
                castToScreenBtnForUpSell.SetBtnEnable(true);
                if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
                {
                    castToScreenBtnForUpSell.gameObject.SetActive(false);
                }
            }
            if (null != shareBtn)
            {
                shareBtn.gameObject.SetActive(false);
            }
            if (null != unShareBtn)
            {
                unShareBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Lock-share overrides only the request button. For example, with inEnable true and
        /// IsLockShare true, request ends up disabled but unrequest stays enabled. The controller
        /// is looked up here in case this runs before Awake has filled it.
        /// </summary>
        public virtual void SetRequestControlBtnEnable(bool inEnable)
        {
            if (null != requestControlBtn)
            {
                requestControlBtn.SetBtnEnable(inEnable);

                if (null == barController)
                {
                    barController = GetComponent<PDSStatusBarBaseController>();
                }

                if (null != barController && barController.IsLockShare)
                {
                    requestControlBtn.SetBtnEnable(false);
                }
            }

            if (null != unRequestControlBtn)
            {
                unRequestControlBtn.SetBtnEnable(inEnable);
            }
        }

        /// <summary>
        /// Shows the bar for the requester and hides the control bars.
        /// </summary> 
        public void SwitchToRequesterBar()
        {
            Debug.Log("[PDSUiStackObjView][SwitchToRequesterBar][Enter]");

            if (null != barForRequester && null != controlBars)
            {
                barForRequester.SetActive(true);

                // Hint texts are refilled each time the requester bar appears.
                SetupL10nHintTexts();

                for (int i = 0; i < controlBars.Length; ++i)
                {
                    if (null != controlBars[i])
                    {
                        controlBars[i].SetActive(false);
                    }
                }

                // Enabling here still leaves the request button disabled while lock-share is
                // active.
                SetRequestControlBtnEnable(true);
            }
            else
            {
                Debug.LogError("[PDSUiStackObjView][SwitchToRequesterBar] barForRequester or controlBars is missing");
            }

            // This check expects the parent window to have published data; it applies the
            // permanent-status rule only to windows published by the room creator.
            if (barController.ParentUiStackObj.MyPublishedContentWindowData.isPublishedByRoomCreator)
            {
                ShowRequestControlBarByPermanentStatus();
            }

            Debug.Log("[PDSUiStackObjView][SwitchToRequesterBar][Leave]");
        }

        /// <summary>
        /// Just opposite to "SwitchToRequesterBar()"
        /// </summary>
        public void SwitchToControlBar()
        {
            Debug.Log("[PDSUiStackObjView][SwitchToControlBar][Enter]");

            if (null != barForRequester && null != controlBars)
            {
                barForRequester.SetActive(false);

                for (int i = 0; i < controlBars.Length; ++i)
                {
                    if (null != controlBars[i])
                    {
                        controlBars[i].SetActive(true);
                    }
                }

            }
            else
            {
                Debug.LogError("[PDSUiStackObjView][SwitchToControlBar] barForRequester or controlBars is missing");
            }

            Debug.Log("[PDSUiStackObjView][SwitchToControlBar][Leave]");
        }

        /// <summary>
        /// The log line reads the parent window's name, so barController and its parent must be set
        /// before this is called.
        /// </summary>
        public void ShowOpenTutorialCardBtn(bool inShow)
        {
            Debug.Log("[PDSUiStackObjView][ShowOpenTutorialCardBtn][Enter] inShow : " + inShow + ", go : " + barController.ParentUiStackObj.gameObject.name + ", id : " + barController.ParentUiStackObj.gameObject.GetInstanceID());

            if (null != openTutorialCardBtnGo && openTutorialCardBtnGo.activeSelf != inShow)
            {
                openTutorialCardBtnGo.SetActive(inShow);
            }

            Debug.Log("[PDSUiStackObjView][ShowOpenTutorialCardBtn][Leave]");
        }

        /// <summary>
        /// Each assigned hint text gets the localized value for its key, and unassigned fields are
        /// skipped. Some paired buttons share one key, so the open and close variants show the same
        /// hint.
        /// </summary>
        protected virtual void SetupL10nHintTexts()
        {
            Debug.Log("[PDSStatusBarBaseView][SetupL10nHintTexts][Enter]");

            if (null != openCastBtnHintText)
            {
                openCastBtnHintText.text = LanguageManager.Instance.GetTextValue("STRING_ContentWindow_OpenCastBigScreenMenuBtn_HintText");
            }

            if (null != closeCastBtnHintText)
            {
                closeCastBtnHintText.text = LanguageManager.Instance.GetTextValue("STRING_ContentWindow_OpenCastBigScreenMenuBtn_HintText");
            }

            if (null != openCastBtnUpSellHintText)
            {
                openCastBtnUpSellHintText.text = LanguageManager.Instance.GetTextValue("STRING_ContentWindow_OpenCastBigScreenMenuBtn_HintText");
            }

            if (null != publishBtnHintText)
            {
                publishBtnHintText.text = LanguageManager.Instance.GetTextValue("STRING_ContentWindow_PublishBtn_HintText");
            }

            if (null != unPublishBtnHintText)
            {
                unPublishBtnHintText.text = LanguageManager.Instance.GetTextValue("STRING_ContentWindow_UnPublishBtn_HintText");
            }

            if (null != publishBtnUpSellHintText)
            {
                publishBtnUpSellHintText.text = LanguageManager.Instance.GetTextValue("STRING_ContentWindow_PublishBtn_HintText");
            }

            if (null != openScaleMenuBtnHintText)
            {
                openScaleMenuBtnHintText.text = LanguageManager.Instance.GetTextValue("STRING_ContentWindow_OpenScaleMenuBtn_HintText");
            }

            if (null != closeScaleMenuBtnHintText)
            {
                closeScaleMenuBtnHintText.text = LanguageManager.Instance.GetTextValue("STRING_ContentWindow_OpenScaleMenuBtn_HintText");
            }

            if (null != closeBtnHintText)
            {
                closeBtnHintText.text = LanguageManager.Instance.GetTextValue("STRING_ContentWindow_CloseBtn_HintText");
            }

            // The unpublish button is given a separate hint that is shown while it is disabled; it
            // uses the number-limit warning message.
            if (null != unPublishBtn)
            {
                string tempMsg = LanguageManager.Instance.GetTextValue("STRING_ContentWin_NumberLimit_Warning_Msg");
                unPublishBtn.SetHintTextWhenDisabled(tempMsg);
            }

            if (null != requestControlBtnHintText)
            {
                requestControlBtnHintText.text = LanguageManager.Instance.GetTextValue("STRING_ContentWindow_RequestControlBtn_HintText");
            }

            if (null != unRequestControlBtnHintText)
            {
                unRequestControlBtnHintText.text = LanguageManager.Instance.GetTextValue("STRING_ContentWindow_UnRequestControlBtn_HintText");
            }

            if (null != openTutorialCardBtnHintText)
            {
                openTutorialCardBtnHintText.text = LanguageManager.Instance.GetTextValue("STRING_SettingsMenu_Help_TutorialsAndGuides_FirstTimeTutorialCards");
            }

            // The mirror view fills its own hint texts in the same pass.
            if (null != mirrorBtnsView)
            {
                mirrorBtnsView.SetupL10nHintTexts();
            }

            Debug.Log("[PDSStatusBarBaseView][SetupL10nHintTexts][Leave]");
        }

        /// <summary>
        /// Only a lock request is acted on: both request buttons are disabled. An unlock event
        /// changes nothing here, and the buttons are re-enabled later by SwitchToRequestControlBtn
        /// or SetRequestControlBtnEnable.
        /// </summary>
        private void OnHostControlBeRequestedToLockShare(HostControlBeRequestedToLockShareEvent inEvent)
        {
            Debug.Log("[PDSStatusBarBaseView][OnHostControlBeRequestedToLockShare] lock : " + inEvent.isLock);

            if (inEvent.isLock)
            {
                if (null != requestControlBtn)
                {
                    requestControlBtn.SetBtnEnable(false);
                }

                if (null != unRequestControlBtn)
                {
                    unRequestControlBtn.SetBtnEnable(false);
                }
            }
        }

        /// <summary>
        /// Page hooks for paged windows. The base bar has no pages, so setting does nothing and
        /// reading returns an empty string.
        /// </summary>
        public virtual void SetPageText(int inCurPage, int inTotalPage)
        {

        }

        public virtual string GetPageText()
        {
            return "";
        }

        /// <summary>
        /// For Free or Personal paid types the mirror buttons and both request buttons are
        /// destroyed. Other paid types leave everything in place.
        /// </summary>
        public virtual void SetupButtonsByPaidType()
        {
            ESyncPaidType tempPaidType = VRMeetingDataManager.instance.UsersData.Me.UserPaidType;
            if (ESyncPaidType.Free == tempPaidType || ESyncPaidType.Personal == tempPaidType)
            {
                Debug.Log("[PDSStatusBarBaseView][SetupButtonsByPaidType] User paid type is " + tempPaidType);
                if (null != mirrorBtnsView)
                {
                    mirrorBtnsView.RemoveMirrorBtns();
                }
                RemoveRequestControlBtns();
            }
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, but the fields are set to null at once.
        /// Every later method that null-checks these buttons then skips them for the rest of the
        /// bar's life.
        /// </summary>
        private void RemoveRequestControlBtns()
        {
            Debug.Log("[PDSStatusBarBaseView][RemoveRequestControlBtns][Enter]");

            if (null != requestControlBtn)
            {
                Destroy(requestControlBtn.gameObject);
                requestControlBtn = null;
            }

            if (null != unRequestControlBtn)
            {
                Destroy(unRequestControlBtn.gameObject);
                unRequestControlBtn = null;
            }

            Debug.Log("[PDSStatusBarBaseView][RemoveRequestControlBtns][Leave]");
        }

        /// <summary>
        /// Returns an empty string when no title text is assigned.
        /// </summary>
        public string GetTitleText()
        {
            if (null != titleText)
            {
                return titleText.text;
            }

            return "";
        }

        /// <summary>
        /// Empty presentation-window hooks for subclasses.
        /// </summary>
        public virtual void SwitchToOpenPresentationWindowBtn()
        {

        }

        public virtual void SwitchToClosePresentationWindowBtn()
        {

        }

        public virtual void OnClosePresentationWindowBtnClick()
        {

        }

        /// <summary>
        /// Disables both share buttons when there are no big screens. With one or more screens it
        /// leaves their state unchanged and never re-enables them.
        /// </summary>
        public virtual void SetOpenCastToBigScrnMenuBtnByBigScrnNum()
        {
            if (bsm.VRMeetingPDSBigScreenManager.instance.GetBigScreenNumber() <= 0)
            {
                shareBtn?.SetBtnEnable(false);
                unShareBtn?.SetBtnEnable(false);
            }
        }

        /// <summary>
        /// A permanent-status change affects only bars whose window was published by the room
        /// creator, and it re-evaluates their visibility.
        /// </summary>
        private void OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent(VRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent inEvent)
        {
            Debug.Log("[PDSUiStackObjView][OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent][Enter]");

            if (null != barController.ParentUiStackObj.MyPublishedContentWindowData
                && barController.ParentUiStackObj.MyPublishedContentWindowData.isPublishedByRoomCreator)
            {
                ShowRequestControlBarByPermanentStatus();
            }

            Debug.Log("[PDSUiStackObjView][OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent][Leave]");
        }

        /// <summary>
        /// Decides whether the requester bar, title and owner background stay visible. When
        /// permanent public windows is off, they are visible. When it is on, they are hidden in a
        /// personal office, and otherwise hidden only for windows whose content type is "pic". The
        /// type is lowercased first, so "PIC" also matches.
        /// </summary>
        private void ShowRequestControlBarByPermanentStatus()
        {
            Debug.Log("[PDSUiStackObjView][ShowRequestControlBarByPermanentStatus][Enter]");

            string tempWinType = barController.ParentUiStackObj.MyPublishedContentWindowData.contentType.ToLower();

            bool tempIsPermanent = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.permanentPublicWindows;

            bool tempIsPersonalOffice = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonalOffice;

            Debug.Log("[PDSUiStackObjView][ShowRequestControlBarByPermanentStatus] tempWinType : " + tempWinType + ", tempIsPermanent : " + tempIsPermanent + ", tempIsPersonalOffice : " + tempIsPersonalOffice);

            bool tempActive = true;

            if (tempIsPermanent)
            {
                if (tempIsPersonalOffice)
                {
                    tempActive = false;
                }
                else
                {
                    if ("pic" == tempWinType)
                    {
                        tempActive = false;
                    }
                }
            }

            Debug.Log("[PDSUiStackObjView][ShowRequestControlBarByPermanentStatus] tempActive : " + tempActive);

            // The same flag also sets whether the window's background can be interacted with, so a
            // hidden bar leaves an inert window.
            barForRequester?.SetActive(tempActive);
            titleText?.gameObject.SetActive(tempActive);
            ownerNameBg?.SetActive(tempActive);
            barController.ParentUiStackObj.EnableBgInteractBtn(tempActive);
            // A window whose bar becomes hidden also loses focus, and an event asks for its
            // tutorial cards to be hidden. Showing the bar again does not restore focus.
            if (!tempActive)
            {
                Debug.Log("[PDSUiStackObjView][ShowRequestControlBarByPermanentStatus] Need to un-focus this window, and hide the tutorial cards");
                barController.ParentUiStackObj.IsFocus = false;
                cb.EventBus.TriggerEvent(new epuui.PDSHideTargetUiTutorialCardEvent(barController.ParentUiStackObj));
            }

            Debug.Log("[PDSUiStackObjView][ShowRequestControlBarByPermanentStatus][Leave]");
        }
    }
}
