/*
 * Builds the lobby's seven-day meeting list and keeps it in step with the rest of the lobby. A
 * date event starts a web request for the meetings from one day before that date to seven days
 * after it. If the reply still belongs to the latest date, it is spread over frames into day
 * sections, reusing room objects from a pool. The shown room objects and the AgendaRoomInfo list
 * published to the 2D agenda are filled in the same order, and a per-minute coroutine relies on
 * that order to mark rooms expired or in progress. Landing-button and join events either dim the
 * list and lock its buttons, or undim it and unlock the rooms that have not expired.
 */
using CommonComponent;
using SmartLocalization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.Agenda;
using VRMeeting.Events.PDS;
using VRMeeting.Events.UI;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.NewLobby.Events.UI;
using VRMeeting.NoneVR;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// Owns the room objects. Idle ones wait in meetingRoomPool under meetingRoomPoolRoot, shown
    /// ones sit in currentUsedMeetingRoomPool, and each date change moves every shown one back
    /// before the new list is built.
    /// </summary>
    public class NewLobbyMeetingListController : NewLobbyBaseController
    {
        /// <summary>
        /// Pairs a room's GameObject with its controller, so neither needs a lookup when the object
        /// moves between pools.
        /// </summary>
        [System.Serializable]
        public class MeetingRoomObj
        {
            public GameObject meetingRoom;
            public MeetingsController meetingController;

            public MeetingRoomObj(GameObject meetingRoom, MeetingsController meetingController)
            {
                this.meetingRoom = meetingRoom;
                this.meetingController = meetingController;
            }
        }

        /// <summary>
        /// One per day of the list, indexed by day offset 0 to 6; an empty key means the title is a
        /// formatted date.
        /// </summary>
        [System.Serializable]
        public class DayTitles
        {
            // TMP
            public TextMeshProUGUI daytitle;
            // Set to string.Empty by default
            // "Today" when day offset is 0
            public string dayTitleStringKey = string.Empty;
            /// <summary>
            /// Set only for days titled with a date, so a language change can reformat that date.
            /// </summary>
            public DateTime dateTime;
        }
        /// <summary>
        /// Indexed by day offset, like daysObjects and isCurrentDaysOffsetSet; all three are read
        /// for offsets 0 to 6.
        /// </summary>
        [SerializeField] private DayTitles[] daysTitles;
        [SerializeField] private TextMeshProUGUI[] createMeetingEndedHintTMP;

        [SerializeField] private GameObject[] daysObjects;
        [SerializeField] private GameObject[] createMeetingEndedHintObj;
        [SerializeField] private GameObject[] createMeetingHintTextObj;
        [SerializeField] private GameObject meetingListRoot;
        [SerializeField] private GameObject createMeetingButtonObj;
        [SerializeField] private GameObject createFirstMeetingRoot;
        [SerializeField] private GameObject meetingRoomPoolRoot;
        [SerializeField] private GameObject scrollBarBackground;
        [SerializeField] private GameObject loadingCycle;
        [SerializeField] private GameObject reloadCycle;
        [SerializeField] private GameObject agendaView;
        [SerializeField] private CanvasGroup meetingListCanvasGroup;
        /// <summary>
        /// They start disabled on enable and are unlocked by the asset bundle resume event or by
        /// undimming.
        /// </summary>
        [SerializeField] private InteractButton[] createMeetingButton;
        [SerializeField] private BoxCollider boxCollider;
        [SerializeField] private SingleContentRectScrollBarHelper singleContentRectScrollBarHelper;
        private Coroutine checkCreateingTimeRoutine;
        /// <summary>
        /// Meetings longer than this are left out of the list; e.g. 09:00 to 18:00 is 32400
        /// seconds, so it is dropped.
        /// </summary>
        readonly int specialRoomLimitSecond = 28800; //8hr=28800sec
        /// <summary>
        /// Scratch reference to the room object being moved; it does not stay tied to any one room.
        /// </summary>
        private MeetingRoomObj meetingRoomObj;
        /// <summary>
        /// Marks the day offsets that received at least one meeting; only those day sections are
        /// shown and retitled.
        /// </summary>
        private readonly bool[] isCurrentDaysOffsetSet = new bool[7];
        private Queue<MeetingRoomObj> meetingRoomPool = new Queue<MeetingRoomObj>();
        /// <summary>
        /// In display order. Entry i matches agendaRoomInfo[i], because both are appended in the
        /// same pass with no frame break between them.
        /// </summary>
        private Queue<MeetingRoomObj> currentUsedMeetingRoomPool = new Queue<MeetingRoomObj>();
        /// <summary>
        /// First day of the list, from the last date event; the book-meeting button and reloads
        /// reuse it.
        /// </summary>
        private DateTime startTime;
        private DateTime endTime;
        private readonly List<AgendaRoomInfo> agendaRoomInfo = new List<AgendaRoomInfo>();
        private int currentDaysOffset;
        /// <summary>
        /// The Unix epoch in UTC, the base of the seconds the web service uses.
        /// </summary>
        DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Seconds from the local epoch to startTime when the request went out; a reply is used
        /// only while startTime still gives the same value.
        /// </summary>
        private double requestPid;
        float remainingHour = -1f;
        /// <summary>
        /// Keeps checkMeetingAvailableTime looping; it is cleared on every date change.
        /// </summary>
        private bool checkMeetingInterval;
        /// <summary>
        /// True while no touchpad is held; the first frame of a hold disables the room colliders
        /// and clears it.
        /// </summary>
        private bool needUpdateCollider = true;
        private bool isCreateMeetingValid = true;
        private CultureInfo cultureInfo;

        /// <summary>
        /// Subscribes to the list's events only when the app is not forced to join the personal
        /// space, or has already passed WaitState. In that case it also calls onSliderBarDrag every
        /// second from now on.
        /// </summary>
        protected override void OnEnabled() 
        {
            if (!(ExtendArgumentUtils.BForceJoinPersonalSpace || ExtendArgumentUtils.BForceJoinPersonalSpaceASAP) || VRMeetingAppFlowSupportingData.IsStateVisited(VRMeetingStateEnum.WaitState))
            {
                EventBus.StartListeningEvent<NewLobbySelectDateEvent>(OnDateSelected);
                EventBus.StartListeningEvent<UI2DRoomIdPasswordConfirmClickEvent>(On2DUIConfirmClicked);
                EventBus.StartListeningEvent<RecurrentMeetingClickedConfirmEvent>(OnRecurrentMeetingConfirmClicked);
                EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChanged);
                EventBus.StartListeningEvent<AgendaRefreshEvent>(On2DUIRefreshEvent);
                EventBus.StartListeningEvent<AssetBundleAgendaProcessEvent>(OnDownloadRoomEvent);
                EventBus.StartListeningEvent<AssetBundleResumeBtnEvent>(OnResumeBtn);
                InvokeRepeating("onSliderBarDrag", 0f, 1f);
            }
            // Creating a meeting stays locked until a resume event or an undimming unlocks the
            // buttons.
            for (var index = 0; index < createMeetingButton.Length; index++) {
                createMeetingButton[index].SetBtnEnable(false);
            }
        }

        void OnResumeBtn(AssetBundleResumeBtnEvent theEvent) 
        {
            for (var index = 0; index < createMeetingButton.Length; index++) {
                createMeetingButton[index].SetBtnEnable(true);
            }
        }

        /// <summary>
        /// A null scene list turns off every room's download mask. Otherwise, rooms whose custom
        /// scene is listed start downloading and the others lose the mask. An empty list leaves
        /// every room as it was.
        /// </summary>
        void OnDownloadRoomEvent(AssetBundleAgendaProcessEvent theEvent) {
            if (theEvent.scenes == null) {
                foreach (var roomObj in currentUsedMeetingRoomPool) {
                    roomObj.meetingController.DisableDownloadMask();
                }
                return;
            }
            foreach (var roomObj in currentUsedMeetingRoomPool) {
                string scene = roomObj.meetingController.GetCustomScene();
                for (int i =0; i < theEvent.scenes.Length; i++) {
                    if (theEvent.scenes[i] == scene) {
                        roomObj.meetingController.StartDownload();
                        break;
                    }
                    else if (i == theEvent.scenes.Length - 1) {
                        // Reached only after the last scene failed to match, so a room loses its
                        // mask once, and only when no listed scene is its own.
                        roomObj.meetingController.DisableDownloadMask();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same condition as OnEnabled, so it removes the handlers and repeating call that
        /// were added; the coroutines are stopped either way.
        /// </summary>
        protected override void OnDisabled()
        {
            if (!(ExtendArgumentUtils.BForceJoinPersonalSpace || ExtendArgumentUtils.BForceJoinPersonalSpaceASAP) || VRMeetingAppFlowSupportingData.IsStateVisited(VRMeetingStateEnum.WaitState))
            {
                EventBus.StopListeningEvent<NewLobbySelectDateEvent>(OnDateSelected);
                EventBus.StopListeningEvent<UI2DRoomIdPasswordConfirmClickEvent>(On2DUIConfirmClicked);
                EventBus.StopListeningEvent<RecurrentMeetingClickedConfirmEvent>(OnRecurrentMeetingConfirmClicked);
                EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChanged);
                EventBus.StopListeningEvent<AgendaRefreshEvent>(On2DUIRefreshEvent);
                EventBus.StopListeningEvent<AssetBundleAgendaProcessEvent>(OnDownloadRoomEvent);
                EventBus.StopListeningEvent<AssetBundleResumeBtnEvent>(OnResumeBtn);
                CancelInvoke("onSliderBarDrag");
            }
            StopAllCoroutines();
        }

        /// <summary>
        /// Each case either dims the list to half alpha and locks every create button and room, or
        /// restores full alpha and unlocks the create buttons and the rooms that have not expired.
        /// The 0.5 alpha also tells onSliderBarDrag to skip its check.
        /// </summary>
        protected override void OnNewlobbyBtnClicked(NewLobbyBtnClickedEvent theEvent)
        {
            var btnType = theEvent.btnType;
            switch (btnType)
            {
                case NewLobbyLandingBtnType.LoginRoomBtn:
                case NewLobbyLandingBtnType.QRCodeScanBtn:
                    // For the login and QR buttons, the button's new status decides: on undims the
                    // list, off dims it.
                    if (theEvent.currentBtnStatus)
                    {
                        meetingListCanvasGroup.alpha = 1;
                        foreach (var button in createMeetingButton)
                        {
                            button.SetBtnEnable(true);
                        }
                        foreach (var roomObj in currentUsedMeetingRoomPool)
                        {
                            if (!roomObj.meetingController.IsExpire)
                            {
                                roomObj.meetingController.SetButtonEnabled(true);
                            }
                        }
                    }
                    else
                    {
                        meetingListCanvasGroup.alpha = 0.5f;

                        foreach (var button in createMeetingButton)
                        {
                            button.SetBtnEnable(false);
                        }
                        foreach (var roomObj in currentUsedMeetingRoomPool)
                        {
                            roomObj.meetingController.SetButtonEnabled(false);
                        }
                    }
                    break;
                case NewLobbyLandingBtnType.BookMeetingBtn:
                    // Rebuilds the list from the current first day, the same as ReloadMeetingList.
                    OnDateSelected(new NewLobbySelectDateEvent(startTime));
                    break;
                case NewLobbyLandingBtnType.CancelRoomLoadingBtn:
                    meetingListCanvasGroup.alpha = 1;
                    foreach (var button in createMeetingButton)
                    {
                        button.SetBtnEnable(true);
                    }
                    foreach (var roomObj in currentUsedMeetingRoomPool)
                    {
                        if (!roomObj.meetingController.IsExpire)
                        {
                            roomObj.meetingController.SetButtonEnabled(true);
                        }
                    }
                    break;
                case NewLobbyLandingBtnType.SelfOfficeBtnClicked:
                    meetingListCanvasGroup.alpha = 0.5f;

                    foreach (var button in createMeetingButton)
                    {
                        button.SetBtnEnable(false);
                    }
                    foreach (var roomObj in currentUsedMeetingRoomPool)
                    {
                        roomObj.meetingController.SetButtonEnabled(false);
                    }
                    break;
                case NewLobbyLandingBtnType.JoinOfficeFailDBCancelBtn:
                    meetingListCanvasGroup.alpha = 1;
                    foreach (var button in createMeetingButton)
                    {
                        button.SetBtnEnable(true);
                    }
                    foreach (var roomObj in currentUsedMeetingRoomPool)
                    {
                        if (!roomObj.meetingController.IsExpire)
                        {
                            roomObj.meetingController.SetButtonEnabled(true);
                        }
                    }
                    break;
                case NewLobbyLandingBtnType.OfficeListEditBtn:
                    meetingListCanvasGroup.alpha = 0.5f;

                    foreach (var button in createMeetingButton)
                    {
                        button.SetBtnEnable(false);
                    }
                    foreach (var roomObj in currentUsedMeetingRoomPool)
                    {
                        roomObj.meetingController.SetButtonEnabled(false);
                    }
                    break;
                case NewLobbyLandingBtnType.OfficeListCancelBtn:
                    meetingListCanvasGroup.alpha = 1;
                    foreach (var button in createMeetingButton)
                    {
                        button.SetBtnEnable(true);
                    }
                    foreach (var roomObj in currentUsedMeetingRoomPool)
                    {
                        if (!roomObj.meetingController.IsExpire)
                        {
                            roomObj.meetingController.SetButtonEnabled(true);
                        }
                    }
                    break;
                case NewLobbyLandingBtnType.OfficeListDeleteBtn:
                    break;
            }
        }

        /// <summary>
        /// Day titles are formatted with this culture, so it follows the loaded language.
        /// </summary>
        protected override void OnNewlobbyInitialUI(NewLobbyInitialUIEvent theEvent)
        {
            SetCurrentCultureInfo(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        }

        /// <summary>
        /// While either touchpad is held, room colliders are disabled once at the start of the
        /// hold. Releasing re-arms this and lets onSliderBarDrag resume its boundary checks.
        /// </summary>
        private void Update()
        {
            if (VRSystem.instance.Input.GetPress(ButtonId.TOUCH_PAD, Hand.LEFT)
                || VRSystem.instance.Input.GetPress(ButtonId.TOUCH_PAD, Hand.RIGHT))
            {
                if(needUpdateCollider)
                {
                    needUpdateCollider = false;
                    foreach (MeetingRoomObj roomObj in currentUsedMeetingRoomPool)
                    {
                        roomObj.meetingController.DisableCollider();
                    }
                }
            }
            else if(!needUpdateCollider)
            {
                needUpdateCollider = true;
            }
        }

        /// <summary>
        /// The 2D agenda's refresh rebuilds the list from the same first day.
        /// </summary>
        private void On2DUIRefreshEvent(AgendaRefreshEvent theEvent)
        {
            ReloadMeetingList();
        }

        /// <summary>
        /// The 2D UI's room id and password confirm dims and locks the list, just as a confirmed
        /// meeting does.
        /// </summary>
        private void On2DUIConfirmClicked(UI2DRoomIdPasswordConfirmClickEvent nowEvent)
        {
            meetingListCanvasGroup.alpha = 0.5f;

            foreach (var button in createMeetingButton)
            {
                button.SetBtnEnable(false);
            }
            foreach (var roomObj in currentUsedMeetingRoomPool)
            {
                roomObj.meetingController.SetButtonEnabled(false);
            }
        }

        private void OnRecurrentMeetingConfirmClicked(RecurrentMeetingClickedConfirmEvent nowEvent)
        {
            meetingListCanvasGroup.alpha = 0.5f;

            foreach (var button in createMeetingButton)
            {
                button.SetBtnEnable(false);
            }
            foreach (var roomObj in currentUsedMeetingRoomPool)
            {
                roomObj.meetingController.SetButtonEnabled(false);
            }
        }

        /// <summary>
        /// On a language change only days that have meetings are retitled. A title with a key is
        /// looked up again; a dated title is formatted from its stored date in the new culture.
        /// </summary>
        private void OnPDSSettingsChanged(PDSSettingsChangedEvent theEvent)
        {
            if (theEvent.settingItemId == SettingsItemId.Language)
            {
                Debug.Log("[NewLobbyMeetingListController]: Detect language change.");
                SetCurrentCultureInfo(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
                Debug.Log("[NewLobbyMeetingListController][Start]: Refresh day titles.");
                for (int i = 0; i < isCurrentDaysOffsetSet.Length; i++)
                {
                    if (isCurrentDaysOffsetSet[i])
                    {
                        if (string.IsNullOrEmpty(daysTitles[i].dayTitleStringKey))
                        {
                            daysTitles[i].daytitle.text = daysTitles[i].dateTime.ToString("D", cultureInfo);
                        }
                        else
                        {
                            daysTitles[i].daytitle.text = UpdateText(daysTitles[i].dayTitleStringKey, "Language change.");
                        }
                    }
                }
                Debug.Log("[NewLobbyMeetingListController][End]: Refresh day titles.");
            }
        }

        private void SetCurrentCultureInfo(string languageCode)
        {
            cultureInfo = new CultureInfo(languageCode);
        }

        /// <summary>
        /// The pending build and the minute check are stopped first, even when the agenda view is
        /// hidden and the rest is skipped.
        /// </summary>
        private void OnDateSelected(NewLobbySelectDateEvent theEvent)
        {
            StopAllCoroutines();
            checkMeetingInterval = false;
            if (!agendaView.activeInHierarchy)
            {
                return;
            }
            singleContentRectScrollBarHelper.RefreshScrollBar();
            scrollBarBackground.SetActive(singleContentRectScrollBarHelper.IsScrollBarEnable);

            // Disable views for this week
            for (int daysOffset = 0; daysOffset < daysObjects.Length; daysOffset++)
            {
                daysObjects[daysOffset].SetActive(false);
            }
            // Clear previous used rooms
            while (currentUsedMeetingRoomPool.Count != 0)
            {
                // Every shown room goes back to the idle pool, reparented and hidden, and the
                // agenda info list is emptied along with them.
                meetingRoomObj = currentUsedMeetingRoomPool.Dequeue();
                meetingRoomObj.meetingRoom.transform.SetParent(meetingRoomPoolRoot.transform);
                meetingRoomObj.meetingRoom.SetActive(false);
                meetingRoomPool.Enqueue(meetingRoomObj);
                agendaRoomInfo.Clear();
            }
            loadingCycle.SetActive(true);
            createFirstMeetingRoot.SetActive(false);
            reloadCycle.SetActive(false);

            WebServiceRoomManagementHelper webServiceRoomManagementHelper = new WebServiceRoomManagementHelper();
            // The window ends seven days after the picked date plus 23:59:59; e.g. a picked Monday
            // 00:00 gives the next Monday 23:59:59. The request starts one day earlier, so
            // meetings begun the day before can still show on the first day.
            startTime = theEvent.dateTime;
            // Most meeting appears in 7 days
            endTime = startTime.AddDays(7);
            // DayOffset make this still need extra precise data
            endTime = endTime.AddHours(23);
            endTime = endTime.AddMinutes(59);
            endTime = endTime.AddSeconds(59);

            // Recorded so OnGetMeetingListCallback can drop a reply meant for an earlier date.
            requestPid = (startTime - UnixEpoch.ToLocalTime()).TotalSeconds;
            webServiceRoomManagementHelper.GetMeetingRoomList(ConvertDataTimeToLong(startTime - TimeSpan.FromDays(1)), ConvertDataTimeToLong(endTime), OnGetMeetingListCallback);
        }

        private void OnGetMeetingListCallback(AccountBaseResult accountBaseResult)
        {
            // A reply whose startTime has changed since the request is ignored, so only the newest
            // date's reply builds the list.
            if (requestPid != (startTime - UnixEpoch.ToLocalTime()).TotalSeconds)
            {
                return;
            }
            // Any result code other than 1 is a failure: the list is hidden, the create button is
            // shown, the agenda is told there is no meeting data, and the scene download is given
            // nothing.
            if (accountBaseResult.nResultCode != 1)
            {
                Debug.LogError("[NewLobbyMeetingListController] Fail Download MeetingList, Error code is " + accountBaseResult.nResultCode);
                loadingCycle.SetActive(false);
                reloadCycle.SetActive(false);
                createMeetingButtonObj.SetActive(true);
                meetingListRoot.SetActive(false);
                createFirstMeetingRoot.SetActive(false);
                EventBus.TriggerEvent(new AgendaRoomErrorEvent(UpdateText("STRING_MessageMenu_Title_NoMeetingList", "No meeting data")));
                StartCoroutine(RefreshScrollBar());
                EventBus.TriggerEvent(new SceneAssetBundleDownloadEvent(null));
            }
            else
            {
                StartCoroutine(GenerateAgendaMeeting(accountBaseResult));
            }
        }

        /// <summary>
        /// Works in seconds. On the first day a meeting counts if it starts or ends within the day,
        /// so one running since the day before is shown. On later days only its start counts, so a
        /// meeting is not repeated on the day it ends. For example, a meeting from 23:00 to 01:00
        /// ends within the first day, so it is listed there.
        /// </summary>
        private bool isMeetingInRange(long st, long et, long meetingStart, long meetingEnd)
        {
            bool FromTodayDontShowYesterdayMeeting = false;
            if (currentDaysOffset == 0)
            {
                if ((meetingEnd >= st) && (meetingEnd <= et) || (meetingStart >= st) && (meetingStart <= et))
                {
                    FromTodayDontShowYesterdayMeeting = true;
                }
            }
            else
            {
                if ((meetingStart >= st) && (meetingStart <= et))
                {
                    return true;
                }
            }
            return FromTodayDontShowYesterdayMeeting;
        }

        /// <summary>
        /// Adds one to currentDaysOffset for each 24-hour step refTime needs to reach or pass
        /// startTime, never counting past 7. For example, startTime 30 hours past refTime adds 2.
        /// </summary>
        private void CheckMeetingTime(long startTime, long refTime)
        {
            if (startTime > refTime)
            {
                currentDaysOffset++;
                if (currentDaysOffset >= 7)
                {
                    return;
                }
                CheckMeetingTime(startTime, refTime + 24 * 60 * 60);
            }
        }

        /// <summary>
        /// Logs a missing key and returns the fallback text.
        /// </summary>
        private string UpdateText(string key, string defaultText)
        {
            var result=SmartLocalization.LanguageManager.Instance.GetTextValue(key);

            if (string.IsNullOrEmpty(result))
            {
                Debug.LogError("SmartLocalization text not found! key:" + key);
                return defaultText;
            }
            return result;
        }

        public void ReloadMeetingList()
        {
            NewLobbySelectDateEvent nowEvent = new NewLobbySelectDateEvent(startTime);
            OnDateSelected(nowEvent);
        }

        /// <summary>
        /// Sends the upsell button event instead of the create-meeting event while
        /// isCreateMeetingValid is false.
        /// </summary>
        public void OnCreateMeetingButtonClicked()
        {
            if(!isCreateMeetingValid)
            {
                EventBus.TriggerEvent(new NewLobbyBtnClickedEvent(NewLobbyLandingBtnType.UpsellBtn));
            }
            else EventBus.TriggerEvent(new NewLobbyBtnClickedEvent(NewLobbyLandingBtnType.CreateMeetingBtn));
        }

        /// <summary>
        /// Returns Unix seconds for a local time. The epoch is moved by dt's local UTC offset, the
        /// tick difference loses its last four digits (ticks to milliseconds), and the result is
        /// divided by 1000. For example, at UTC+8 a local time one day past the moved epoch is
        /// 864000000000 ticks, cut to 86400000 ms, giving 86400 seconds.
        /// </summary>
        private long ConvertDataTimeToLong(DateTime dt)
        {
            DateTime dtStart = this.UnixEpoch.Add(TimeZoneInfo.Local.GetUtcOffset(dt));
            TimeSpan diff = dt.Subtract(dtStart);
            long st = diff.Ticks;
            st = long.Parse(st.ToString().Substring(0, st.ToString().Length - 4)) / 1000;
            return st;
        }
        /// <summary>
        /// The reverse conversion: appending seven zeros turns seconds into ticks, which are added
        /// to the UTC epoch and shown in local time; e.g. 86400 becomes one day after the epoch.
        /// </summary>
        private DateTime ConvertLongToDateTime(long d)
        {
            long dayTicks = long.Parse(d.ToString() + "0000000");
            return this.UnixEpoch.AddTicks(dayTicks).ToLocalTime();
        }

        /// <summary>
        /// Called every second. Unless the list is dimmed, hidden, or a touchpad is held, each
        /// shown room is checked against the list's box collider.
        /// </summary>
        public void onSliderBarDrag()
        {

                if (meetingListCanvasGroup.alpha == 0.5f || !meetingListRoot.activeInHierarchy)
                {
                    return;
                }

                if (!needUpdateCollider)
                {
                    return;
                }

                foreach (var roomobj in currentUsedMeetingRoomPool)
                {
                    roomobj.meetingController.CheckColliderBoundary(boxCollider);
                }
            
        }
        /// <summary>
        /// Every 60 seconds while the agenda is visible, each shown room is rechecked, one frame
        /// apart. An hour past its end it is locked and marked expired; once started it is unlocked
        /// and marked in progress. Each change is published with the matching agendaRoomInfo entry,
        /// which relies on both lists sharing one order.
        /// </summary>
        IEnumerator checkMeetingAvailableTime()
        {
            while (checkMeetingInterval)
            {
                yield return new WaitForSeconds(60f);
                if (agendaView.activeInHierarchy)
                {
                    for (var i = 0; i < currentUsedMeetingRoomPool.Count; i++)
                    {
                        yield return null;
                        // A cleared flag ends the pass early.
                        if(!checkMeetingInterval)
                        {
                            break;
                        }
                        if ((currentUsedMeetingRoomPool.ElementAt(i).meetingController.GetEndTime().AddHours(1) - DateTime.Now).TotalSeconds <= 0)
                        {
                            currentUsedMeetingRoomPool.ElementAt(i).meetingController.SetButtonForcePressed(false);
                            currentUsedMeetingRoomPool.ElementAt(i).meetingController.SetButtonEnabled(false);
                            currentUsedMeetingRoomPool.ElementAt(i).meetingController.IsExpire = true;
                            agendaRoomInfo[i].agendaRoomStatus = AgendaRoomStatus.Expire;
                            EventBus.TriggerEvent(new AgendaRoomInfoUpdateEvent(agendaRoomInfo[i]));
                        }
                        else if ((currentUsedMeetingRoomPool.ElementAt(i).meetingController.GetStartTime() - DateTime.Now).TotalSeconds <= 0)
                        {
                            if ((DateTime.Now - currentUsedMeetingRoomPool.ElementAt(i).meetingController.GetEndTime().AddHours(1)).TotalSeconds <= 0)
                            {
                                currentUsedMeetingRoomPool.ElementAt(i).meetingController.SetButtonForcePressed(true);
                                currentUsedMeetingRoomPool.ElementAt(i).meetingController.SetButtonEnabled(true);
                                currentUsedMeetingRoomPool.ElementAt(i).meetingController.IsExpire = false;
                                agendaRoomInfo[i].agendaRoomStatus = AgendaRoomStatus.InProgress;
                                EventBus.TriggerEvent(new AgendaRoomInfoUpdateEvent(agendaRoomInfo[i]));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Measures the scroll bar only at the end of the second frame after the list changed, then
        /// shows its background only if the bar is enabled.
        /// </summary>
        IEnumerator RefreshScrollBar()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            singleContentRectScrollBarHelper.RefreshScrollBar();
            scrollBarBackground.SetActive(singleContentRectScrollBarHelper.IsScrollBarEnable);
        }

        IEnumerator GenerateAgendaMeeting(AccountBaseResult accountBaseResult)
        {
            bool isAnyAvailableMeeting = false;
            List<MeetingRoomInfo> meetings = (List<MeetingRoomInfo>)accountBaseResult.GetResultObject();
            // Keeps meetings no longer than eight hours that end after the list's first day
            // starts, ordered by start. The query is lazy, so it runs again for each of the seven
            // days.
            IOrderedEnumerable<MeetingRoomInfo> rtFilter = from roomInfo in meetings.Where(roomInfo => roomInfo.endTime - roomInfo.startTime <= specialRoomLimitSecond).Where(roomInfo => roomInfo.endTime > ConvertDataTimeToLong(startTime)) orderby roomInfo.startTime select roomInfo;

            currentDaysOffset = 0;
            isCurrentDaysOffsetSet[currentDaysOffset] = false;
            // Walks day offsets 0 to 6 over several frames; each day takes every filtered meeting
            // that falls in its range of seconds.
            while (currentDaysOffset < 7)
            {
                yield return null;

                // The day's range runs from its midnight to 23:59:59, both as Unix seconds.
                long st = ConvertDataTimeToLong(startTime.AddDays(currentDaysOffset));
                DateTime et = startTime.AddDays(currentDaysOffset);
                // Should not be 0 ~ 23 as floating hours may exipre
                et = et.AddHours(23);
                et = et.AddMinutes(59);
                long et1 = ConvertDataTimeToLong(et.AddSeconds(59));

                foreach (var meeting in rtFilter)
                {
                    // Yields a frame for each meeting checked, so a build takes at least as many
                    // frames as days times meetings.
                    yield return null;
                    if (isMeetingInRange(st, et1, meeting.startTime, meeting.endTime))
                    {
                        DateTime meetingStrt = ConvertLongToDateTime(meeting.startTime);
                        DateTime meetingEnd = ConvertLongToDateTime(meeting.endTime);

                        // The first meeting of a day sets its title: Today when month and day
                        // match now, otherwise the long date in the loaded culture. The key or
                        // date is stored for retitling on a language change.
                        if (isCurrentDaysOffsetSet[currentDaysOffset] == false)
                        {
                            isCurrentDaysOffsetSet[currentDaysOffset] = true;
                            if ((startTime.AddDays(currentDaysOffset).Month == DateTime.Now.Month) && (startTime.AddDays(currentDaysOffset).Day == DateTime.Now.Day))
                            {
                                daysTitles[currentDaysOffset].daytitle.text = UpdateText("STRING_LobbyUI_MeetingList_Today", "Today");
                                daysTitles[currentDaysOffset].dayTitleStringKey = "STRING_LobbyUI_MeetingList_Today";
                            }
                            else
                            {
                                daysTitles[currentDaysOffset].daytitle.text = startTime.AddDays(currentDaysOffset).ToString("D", cultureInfo);
                                daysTitles[currentDaysOffset].dayTitleStringKey = string.Empty;
                                daysTitles[currentDaysOffset].dateTime = et.Date;
                            }
                        }
                        isAnyAvailableMeeting = true;
                        // An empty idle pool gets a new room object from the lobby's meeting
                        // prefab, which is taken straight back out below.
                        if (meetingRoomPool.Count == 0)
                        {
                            GameObject obj = Instantiate(VRMeetingPrefabManager.instance.LobbyPrefab.NewLobbyMenuPrefabsCategory.meetingPrefab, meetingRoomPoolRoot.transform);
                            MeetingsController meetingController = obj.GetComponent<MeetingsController>();
                            meetingRoomObj = new MeetingRoomObj(obj, meetingController);
                            meetingRoomPool.Enqueue(meetingRoomObj);
                        }

                        AgendaRoomInfo roomInfo = new AgendaRoomInfo();
                        meetingRoomObj = meetingRoomPool.Dequeue();
                        meetingRoomObj.meetingRoom.transform.SetParent(daysObjects[currentDaysOffset].transform);
                        meetingRoomObj.meetingRoom.transform.localPosition = Vector3.zero;
                        meetingRoomObj.meetingController.SetDescription(meeting.description);
                        meetingRoomObj.meetingController.SetIntervalTime(meetingStrt, meetingEnd);
                        meetingRoomObj.meetingController.SetMeetingId(meeting.roomId);
                        meetingRoomObj.meetingController.SetButtonForcePressed(false);
                        // Status is judged against now: expired an hour past the end, in progress
                        // once started, otherwise not started. For 10:00 to 11:00: at 09:50 not
                        // started, at 11:30 in progress, at 12:00 expired.
                        if ((DateTime.Now - meetingEnd.AddHours(1)).TotalSeconds >= 0)
                        {
                            meetingRoomObj.meetingController.IsExpire = true;
                            meetingRoomObj.meetingController.SetButtonEnabled(false);
                            roomInfo.agendaRoomStatus = AgendaRoomStatus.Expire;
                        }
                        else if ((DateTime.Now - meetingStrt).TotalSeconds >= 0)
                        {
                            if ((DateTime.Now - meetingEnd.AddHours(1)).TotalSeconds <= 0)
                            {
                                meetingRoomObj.meetingController.IsExpire = false;
                                meetingRoomObj.meetingController.SetButtonEnabled(true);
                                // In-progress rooms show their button pressed and stay joinable.
                                meetingRoomObj.meetingController.SetButtonForcePressed(true);
                                roomInfo.agendaRoomStatus = AgendaRoomStatus.InProgress;
                            }
                            else
                            {
                                meetingRoomObj.meetingController.IsExpire = false;
                                meetingRoomObj.meetingController.SetButtonEnabled(true);
                                roomInfo.agendaRoomStatus = AgendaRoomStatus.NotStarted;
                            }
                        }
                        else
                        {
                            meetingRoomObj.meetingController.IsExpire = false;
                            meetingRoomObj.meetingController.SetButtonEnabled(true);
                            roomInfo.agendaRoomStatus = AgendaRoomStatus.NotStarted;
                        }
                        meetingRoomObj.meetingController.SetToken(meeting.token);
                        if (meeting.isRecurring == true)
                        {
                            meetingRoomObj.meetingController.SetRecurrent(true);
                        }
                        else
                        {
                            meetingRoomObj.meetingController.SetRecurrent(false);
                        }
                        // The last argument tells whether the signed-in account created the
                        // meeting; the same check sets isHost below.
                        meetingRoomObj.meetingController.SetMeetingPassword(meeting.hostCode, meeting.partCode, SocialManager.instance.IsSignInAccount(meeting.creator));
                        // Queued in the same pass in which agendaRoomInfo gets its entry, keeping
                        // both lists' indices paired.
                        currentUsedMeetingRoomPool.Enqueue(meetingRoomObj);

                        meetingRoomObj.meetingController.SetCustomScene(meeting.customScene);

                        roomInfo.roomId = meeting.roomId;
                        roomInfo.title = meeting.description;
                        roomInfo.date = meetingRoomObj.meetingController.GetIntervalTimeDisplayString();
                        roomInfo.startTime = meeting.startTime;
                        roomInfo.hostCode = meeting.hostCode;
                        roomInfo.guestCode = meeting.partCode;
                        roomInfo.dayOffset = currentDaysOffset;
                        roomInfo.token = meeting.token;
                        // The day fields copy this day's title text, key and date as set above.
                        roomInfo.dayDescription = daysTitles[currentDaysOffset].daytitle.text;
                        roomInfo.dayTitleStringKey = daysTitles[currentDaysOffset].dayTitleStringKey;
                        roomInfo.dayTitleDateTime = daysTitles[currentDaysOffset].dateTime;
                        roomInfo.isRecurrent = meetingRoomObj.meetingController.IsRecurrent;
                        roomInfo.isHost = SocialManager.instance.IsSignInAccount(meeting.creator);
                        roomInfo.customScene = meeting.customScene;

                        agendaRoomInfo.Add(roomInfo);
                    }
                }
                // The next day's flag is reset before its meetings are checked; the bounds check
                // keeps offset 7 out of the array.
                currentDaysOffset++;

                if (currentDaysOffset < isCurrentDaysOffsetSet.Length)
                {
                    isCurrentDaysOffsetSet[currentDaysOffset] = false;
                }

            }
            // After all days, only the flagged day sections and the queued rooms are shown. Then
            // the agenda and the scene download are given the new info list.
            loadingCycle.SetActive(false);
            reloadCycle.SetActive(false);
            for (int daysOffset = 0; daysOffset < daysObjects.Length; daysOffset++)
            {
                if (isCurrentDaysOffsetSet[daysOffset])
                {
                    daysObjects[daysOffset].SetActive(true);
                }
            }

            foreach(var item in currentUsedMeetingRoomPool)
            {
                item.meetingRoom.SetActive(true);
            }

            EventBus.TriggerEvent(new AgendaRoomListUpdateEvent(agendaRoomInfo));
            EventBus.TriggerEvent(new SceneAssetBundleDownloadEvent(agendaRoomInfo));

            // With no meeting at all, the create-first-meeting view replaces the list.
            createMeetingButtonObj.SetActive(isAnyAvailableMeeting);
            meetingListRoot.SetActive(isAnyAvailableMeeting);
            createFirstMeetingRoot.SetActive(!isAnyAvailableMeeting);
            // The flag is set before the minute check starts, so its loop runs.
            checkMeetingInterval = true;
            StartCoroutine(RefreshScrollBar());
            StartCoroutine(checkMeetingAvailableTime());
        }
    }
}
