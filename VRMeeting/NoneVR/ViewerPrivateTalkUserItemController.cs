/*
 * Drives one user entry in the viewer's private-talk list. It stores the user's details, shows the
 * name, snapshot and pin, presenter and model-owner marks through its view, and raises EventBus
 * events for user actions. Hovering starts a short countdown, advanced in Update, after which an
 * action menu appears whose private-talk and pin buttons report back here. Voice chat events for
 * this user turn a speaking indicator on at once and off only after a delay, so short pauses keep
 * it on. SetTargetScrollRect lets drags over the item scroll the parent list.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CommonComponent;
//using CommonComponent.UI;
//using VRMeeting.Events.NORVATEC;
using VRMeeting.Events.ViewerMode;
using VRMeeting.Events.VoiceChat;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Users;


namespace VRMeeting.NoneVR
{
    /// <summary>
    /// Control the behavior of ViewerPrivateTalkUserItem View.
    /// </summary>
    public class ViewerPrivateTalkUserItemController : Menu.MenuController
    {
        /// <summary>
        /// Seconds the pointer must stay on the item before the action menu shows; OnPointerEnter
        /// restarts the countdown from this value.
        /// </summary>
        private const float ACTION_MENU_HOVER_TIMER = 0.5f;
        /// <summary>
        /// Seconds the speaking indicator stays on after a stop event; a new start event within
        /// this time cancels the pending hide.
        /// </summary>
        private readonly float DELAY_NOTIFY_TIME = 1f;
            
        public string UserId { get { return userId; } }
        public string UserName { get { return userName; } }
        public float BaseUpdateTime {  get { return baseUpdateTime; } }
        public float LastPinnedTime { get { return lastPinnedTime; } }
        public bool IsPresenter { get { return isPresenter; } }
        public bool IsModelOwner { get { return isModelOwner; } }
        public int SpawnIndex { get { return spawnIndex; } }

        private string userId = "";
        private string userName = "";
        private float baseUpdateTime;
        /// <summary>
        /// Zero means not pinned: SetUserInfo shows the pin icon for any non-zero value.
        /// </summary>
        private float lastPinnedTime;
        private int spawnIndex;
        private bool isPresenter;
        private bool isModelOwner;
        /// <summary>
        /// Counts down from DELAY_NOTIFY_TIME after a stop event; zero means no hide is pending.
        /// </summary>
        private float delayNotifySpeakingEndTimer;
        /// <summary>
        /// Counts down while hovering; the menu can only show once it is at or below zero.
        /// </summary>
        private float itemHoveringTimer = ACTION_MENU_HOVER_TIMER;

        public Action<string> talkButtonClickCb;

        public bool isItemHovering;
        
        [SerializeField] private EventTrigger eventTriggerRegion;
        [SerializeField] private ViewerUserActionMenuController actionMenuController;

        /// <summary>
        /// Set by SetTargetScrollRect; while null, HandleUiAutoHideLogic never runs its countdown,
        /// so hovering alone cannot open the action menu.
        /// </summary>
        private ScrollRect parentScrollRect;

        private ViewerPrivateTalkUserItemView menuView;

        /// <summary>
        /// Wires the action menu's private-talk and pin callbacks to this item and resets hover and
        /// speaking state, so the menu starts hidden.
        /// </summary>
        protected override void SetMenuView(Menu.MenuView view)
        {
            menuView = view as ViewerPrivateTalkUserItemView;
            
            if (actionMenuController != null) {
                actionMenuController.privateTalkButtonClickCb = OnPrivateTalkButtonClick;
                
                actionMenuController.pinButtonClickCb = OnPinButtonClick;
            }
            
            isItemHovering = false;
            itemHoveringTimer = ACTION_MENU_HOVER_TIMER;
            UpdateProfileActionMenuVisible();

            delayNotifySpeakingEndTimer = 0;
        }

        protected override void CreateMenuModel()
        {
        }

        /// <summary>
        /// Subscriptions follow enable and disable, so a hidden item gets no voice chat events and
        /// re-enabling does not subscribe twice.
        /// </summary>
        private void OnEnable()
        {
            OnLanguageChange();
            EventBus.StartListeningEvent<VoiceChatOtherPlayerStartedSpeakingEvent>(OnOtherPlayerStartedSpeaking);
            EventBus.StartListeningEvent<VoiceChatOtherPlayerStoppedSpeakingEvent>(OnOtherPlayerStoppedSpeaking);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<VoiceChatOtherPlayerStartedSpeakingEvent>(OnOtherPlayerStartedSpeaking);
            EventBus.StopListeningEvent<VoiceChatOtherPlayerStoppedSpeakingEvent>(OnOtherPlayerStoppedSpeaking);

            // Disabling also drops hover state and hides the menu and hint, so a re-enabled item
            // starts clean.
            isItemHovering = false;
            itemHoveringTimer = ACTION_MENU_HOVER_TIMER;
            UpdateProfileActionMenuVisible();

            if (menuView != null)
            {
                menuView.SetPrivateTalkButtonHintTextVisible(false);
            }
        }

        /// <summary>
        /// Fields are stored even when the view is missing; in that case only the error is logged
        /// and nothing is shown.
        /// </summary>
        public void SetUserInfo(string userId, string userName, float baseUpdateTime, float lastPinnedTime,
                                int spawnIndex, bool isPresenter, bool isModelOwner, Material sanpshotMat)
        {
            this.userId = userId;
            this.userName = userName;
            this.baseUpdateTime = baseUpdateTime;
            this.lastPinnedTime = lastPinnedTime;
            this.spawnIndex = spawnIndex;
            this.isPresenter = isPresenter;
            this.isModelOwner = isModelOwner;

            if (menuView != null)
            {
                menuView.SetUserName(userName);
                menuView.SetSnapshotMaterial(sanpshotMat);
                // A non-zero pin time shows the pin icon; 0 hides it.
                menuView.SetPinIconVisible(LastPinnedTime != 0);
                menuView.SetPresenterIconVisible(IsPresenter);
                menuView.SetModelOwnerVisible(IsModelOwner);
                
                if (actionMenuController != null)
                {
                    actionMenuController.SetUserInfo(userId, userName, sanpshotMat);
                }
            }
            else
            {
                Debug.LogError("[ViewerPrivateTalkUserItemController::SetUserInfo] Unexpected case.");            
            }
        }

        /// <summary>
        /// Uses menuView without a check, so SetMenuView must have run first; the same holds for
        /// SetModelOwner and the speaking handlers.
        /// </summary>
        public void SetPresenter(bool value)
        {
            isPresenter = value;
            menuView.SetPresenterIconVisible(value);
        }

        public void SetModelOwner(bool value)
        {
            isModelOwner = value;
            menuView.SetModelOwnerVisible(isModelOwner);
        }

        /// <summary>
        /// Entry for the item's own talk button; unlike the action menu path below, it does not
        /// touch hover state.
        /// </summary>
        public void OnPrivateTalkButtonClick()
        {
            talkButtonClickCb?.Invoke(userId);
        }

        public void OnPrivateTalkButtonHoverEnter()
        {
            if (menuView != null)
            {
                menuView.SetPrivateTalkButtonHintTextVisible(true);
            }
        }
        
        public void OnPrivateTalkButtonHoverExit()
        {
            if (menuView != null)
            {
                menuView.SetPrivateTalkButtonHintTextVisible(false);
            }
        }

        public void OnPointerClick()
        {
            if (menuView != null)
            {
                // Raises a request for the user action menu carrying this user's id, name and the
                // view's snapshot material.
                EventBus.TriggerEvent(new ViewerModeOpenUserActionMenuEvent(userId, UserName, menuView.GetProfileSnapshotMaterial()));
            }
        }

        public void OnPointerEnter()
        {
            if (menuView != null)
            {
                isItemHovering = true;
                // Restarts the delay, so the menu appears only after ACTION_MENU_HOVER_TIMER
                // seconds of hover; the update here keeps it hidden meanwhile.
                itemHoveringTimer = ACTION_MENU_HOVER_TIMER;
                UpdateProfileActionMenuVisible();
            }
        }

        public void OnPointerExit()
        {
            if (menuView != null)
            {
                // Leaving hides the menu at once; the timer is not reset here but is restarted on
                // the next enter.
                isItemHovering = false;
                UpdateProfileActionMenuVisible();
            }
        }
        
        /// <summary>
        /// Called from the action menu: hides the menu first, then reports the user id just as the
        /// plain button does.
        /// </summary>
        private void OnPrivateTalkButtonClick(string userId)
        {
            Debug.Log($"[ViewerPrivateTalkUserItemController::OnPrivateTalkButtonClick] userId:{userId}");
            
            isItemHovering = false;
            UpdateProfileActionMenuVisible();
                        
            talkButtonClickCb?.Invoke(userId);            
        }

        private void OnPinButtonClick(string userId, bool isPinned)
        {
            Debug.Log($"[ViewerPrivateTalkUserItemController::OnPinButtonClick] userId:{userId}");

            isItemHovering = false;
            UpdateProfileActionMenuVisible();

            // The desired pin state comes from the action menu; this item's pin icon is not
            // changed here.
            EventBus.TriggerEvent(new ViewerModeUserPinEvent(userId, isPinned));
        }

        private void UpdateProfileActionMenuVisible()
        {
            if (menuView == null || actionMenuController == null)
            {
                return;
            }

            // Visible only while hovering and after the countdown has reached zero; every other
            // state hides it.
            if (isItemHovering && itemHoveringTimer <= 0)
            {
                actionMenuController.SetUiVisible(true);
            }
            else
            {
                actionMenuController.SetUiVisible(false);
            }
        }
        
        private void OnOtherPlayerStartedSpeaking(VoiceChatOtherPlayerStartedSpeakingEvent theEvent)
        {
            // Events for other players are ignored. A start cancels any pending delayed hide and
            // shows speaking at once.
            if (theEvent.playerId == userId)
            {
                delayNotifySpeakingEndTimer = 0;
                menuView.SetSpeaking(true);
            }
        }
        
        private void OnOtherPlayerStoppedSpeaking(VoiceChatOtherPlayerStoppedSpeakingEvent theEvent)
        {
            if (theEvent.playerId == userId)
            {
                // Does not hide right away: HandleSpeakingWaveVisible turns speaking off when this
                // 1 s delay runs out. A stop followed by a start 0.4 s later keeps the indicator
                // on throughout.
                delayNotifySpeakingEndTimer = DELAY_NOTIFY_TIME;
            }
        }

        public void OnLanguageChange()
        {
            if (menuView != null)
            {
                menuView.OnLanguageChange();
            }
        }
        
        public void SetTargetScrollRect(ScrollRect targetScrollRect)
        {
            // Needs both the item's EventTrigger and a target; otherwise nothing is wired and
            // parentScrollRect keeps its old value.
            if (eventTriggerRegion == null || targetScrollRect == null)
            {
                return;
            }
                    
            parentScrollRect = targetScrollRect;

            // The item's EventTrigger takes begin-drag, drag, end-drag, potential-drag and scroll
            // events itself. Each is passed on to the parent ScrollRect so the list still scrolls
            // over items. Entries are appended, so a second call forwards every event twice.
            var eventData0 = new EventTrigger.Entry();
            var eventData1 = new EventTrigger.Entry();
            var eventData2 = new EventTrigger.Entry();
            var eventData3 = new EventTrigger.Entry();
            var eventData4 = new EventTrigger.Entry();
            
            eventData0.eventID = EventTriggerType.BeginDrag;
            eventData0.callback.AddListener((data) => { targetScrollRect.OnBeginDrag((PointerEventData)data); });
            eventTriggerRegion.triggers.Add(eventData0);
            
            eventData1.eventID = EventTriggerType.Drag;
            eventData1.callback.AddListener((data) => { targetScrollRect.OnDrag((PointerEventData)data); });
            eventTriggerRegion.triggers.Add(eventData1);
            
            eventData2.eventID = EventTriggerType.EndDrag;
            eventData2.callback.AddListener((data) => { targetScrollRect.OnEndDrag((PointerEventData)data); });
            eventTriggerRegion.triggers.Add(eventData2);
            
            eventData3.eventID = EventTriggerType.InitializePotentialDrag;
            eventData3.callback.AddListener((data) => { targetScrollRect.OnInitializePotentialDrag((PointerEventData)data); });
            eventTriggerRegion.triggers.Add(eventData3);
            
            eventData4.eventID = EventTriggerType.Scroll;
            eventData4.callback.AddListener((data) => { targetScrollRect.OnScroll((PointerEventData)data); });
            eventTriggerRegion.triggers.Add(eventData4);
        }

        private void HandleUiAutoHideLogic()
        {
            if (eventTriggerRegion == null || parentScrollRect == null || actionMenuController == null)
            {
                return;
            }

            // Counts down each frame until the timer crosses zero, then updates the menu once; it
            // stays at or below zero until OnPointerEnter restarts it.
            if (itemHoveringTimer > 0)
            {
                itemHoveringTimer -= Time.deltaTime;
                if (itemHoveringTimer <= 0)
                {
                    UpdateProfileActionMenuVisible();
                }
            }
        }

        private void HandleSpeakingWaveVisible()
        {
            if (delayNotifySpeakingEndTimer > 0)
            {
                delayNotifySpeakingEndTimer -= Time.deltaTime;
                if (delayNotifySpeakingEndTimer <= 0)
                {
                    // Set to exactly zero, marking that no hide is pending.
                    delayNotifySpeakingEndTimer = 0;
                    menuView.SetSpeaking(false);
                }
            }
        }

        /// <summary>
        /// Both timers advance with Time.deltaTime only while this component runs, so they pause
        /// while it is disabled.
        /// </summary>
        private void Update()
        {
            HandleUiAutoHideLogic();
            HandleSpeakingWaveVisible();
        }
    }
}
