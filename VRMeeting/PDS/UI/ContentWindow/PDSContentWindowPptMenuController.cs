/*
 * Drives one slides window: on open it shows the file's first page and asks the web service for
 * the slides' HLS data, then moves between pages by seeking an HLS movie player to each page's
 * start or transition time. Publishing sends page, total, HLS data and volume as JSON extra data;
 * once the service answers, the window is rebuilt from the returned record and other users are
 * told. Later page and volume changes go through the same update and are echoed by multiplayer
 * messages, while the BeRequest methods apply changes that arrive from others. Player volume
 * follows the published volume, is silenced outside the user's subregion and is cut to a tenth
 * during a private talk. Closing uncasts big screens, stops the stream and waits up to five
 * seconds for uncasting or unpublishing before raising the close event.
 */
using CommonComponent;
using HTCMoviePlayer;
using System.Collections;
using VRMeeting.Data;
using VRMeeting.Dialog;
using VRMeeting.Events;
using VRMeeting.Events.PDS.UI;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Events.RoomSubregion;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;
using VRMeeting.Menu.PptMenuModel;
using VRMeeting.Multiplayer;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.PrivateTalk;
using VRMeeting.Telemetry;

using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace VRMeeting.PDS.UI.ContentWindow
{
    public class PDSContentWindowPptMenuController : PDSContentWindowBaseController
    {
        /// <summary>
        /// Page index (1-based) plus the HLS data; the whole object is replaced by
        /// OnGetPptHlsComplete and SetupPublishedContentWindowData, so the current page then comes
        /// from the new object. pageInfos is read at pageIndex - 1.
        /// </summary>
        private PptHlsData pptHlsDetailData = new PptHlsData();
        [SerializeField] private PDSFileDisplayerForPpt displayer = null;
        private PDSContentWindowPptMenuModel contentWindowModel = null;
        private const int initPage = 1;

        private PDSPptDataPackage dataPackage = null;
        /// <summary>
        /// Part of the key this window's movie player is kept under: user id + this name +
        /// nowMovieTextureIdx.
        /// </summary>
        private string pptWindowName = "PptWindow";

        [SerializeField] private PDSContentWindowPptMenuView menuView = null;
        
        private double currentPlayerSeekTime = 0;

        /// <summary>
        /// Volume chosen for the stream; applied through SetVolumeByCheckRegion and published as is
        /// unless muted. muteBeforeVolume keeps the player's volume from the moment mute was turned
        /// on, to restore when it is turned off.
        /// </summary>
        private int nowVolume = 75;
        private int muteBeforeVolume = 75;
        /// <summary>
        /// Shared by every slides window; each Open takes the next value into nowMovieTextureIdx,
        /// so each opened window gets its own player key, e.g. the second window opened uses a key
        /// ending in PptWindow2.
        /// </summary>
        private static int idx = 0;
        private int nowMovieTextureIdx = 0;
        /// <summary>
        /// Added to this game object on first play and destroyed in StopPptHls; while it is null
        /// the volume setters below do nothing.
        /// </summary>
        private VRMeetingPptHlsPlayer pptHlsPlayer = null;

        bool isMute = false;
        /// <summary>
        /// True only while this user published the window from here; decides whether casting stays
        /// allowed when the published-window limit is reached.
        /// </summary>
        bool isSelfPublished = false;
        /// <summary>
        /// Keeps the subregion and private-talk listeners from being added twice; set when a
        /// published record is applied, cleared on close.
        /// </summary>
        bool isRegisterSubregion = false;
        bool isPrivateTalkStart = false;

        /// <summary>
        /// Counts buffering notifications in a row and is reset by any non-buffering one; reaching
        /// MaxBufferingCount stops the player and, when published, starts it again.
        /// </summary>
        int bufferingCount = 0;
        private int MaxBufferingCount = 40;

        /// <summary>
        /// Only one close wait runs at a time: OnClose stops a previous one before starting a new
        /// one.
        /// </summary>
        private Coroutine waitUnCastingUnPublishingThenCloseCoroutine = null;
        /// <summary>
        /// Holds the callback of the latest UpdateDataToServer call; whichever request answers
        /// first calls it and clears it, and later answers find it null.
        /// </summary>
        private UpdateToServerCallback updateDataToServerCb = null;
        /// <summary>
        /// Run by either delete answer, success or failure, and then cleared.
        /// </summary>
        private CallbackDefs.VoidDelegate unPublishWindowCb = null;
        private Coroutine bufferingUICoroutine = null;

        #region Properties
        public PDSContentWindowPptMenuView MenuView
        {
            get
            {
                return menuView;
            }
        }

        public PDSContentWindowPptMenuModel ContentWindowModel
        {
            get { return contentWindowModel; }
        }

        /// <summary>
        /// Reading clamps a page index below 1 up to 1 as a side effect, e.g. a stored 0 becomes 1
        /// and 1 is returned.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                if (pptHlsDetailData.pageIndex < 1)
                {
                    pptHlsDetailData.pageIndex = 1;
                }
                return pptHlsDetailData.pageIndex;
            }
        }

        /// <summary>
        /// Without a displayer the current page stands in for the total, e.g. page 3 reports 3
        /// pages.
        /// </summary>
        public int TotalPage
        {
            get
            {
                if (null != displayer)
                {
                    return displayer.TotalPageNum;
                }
                return CurrentPage;
            }
        }
        #endregion

        #region Override of super

        /// <summary>
        /// Shows the blocker until the HLS request answers, takes a fresh player key index before
        /// the base class opens, then shows page 1 of the passed file and fills the model with it.
        /// Only a PDSPptDataPackage is accepted; anything else logs and returns with the blocker
        /// still shown. The HLS request goes out last, and OnGetPptHlsComplete or
        /// OnOpenPptRequestError lifts the blocker.
        /// </summary>
        public override void Open(System.Object inInfo)
        {
            menuView.SetBlockerActive(true, true);

            idx += 1;
            nowMovieTextureIdx = idx;
            base.Open(inInfo);

            // Set before the request because GetPptFileHls sends the current page index.
            pptHlsDetailData.pageIndex = initPage;

            dataPackage = inInfo as PDSPptDataPackage;

            Debug.Log("[PDSContentWindowPptMenuController][Open] pptHlsDetailData.pageIndex : " + pptHlsDetailData.pageIndex);
            if (dataPackage != null)
            {
                Debug.Log("[PDSContentWindowPptMenuController][Open] Ppt file name : " + dataPackage.fileData.name);
                statusBar.StatusBarView.SetTitleText(dataPackage.fileData.name);

                string comment = "";
                // Pages may have no entry for the page, for example before HLS data arrives; the
                // comment then stays empty.
                if (pptHlsDetailData.Pages.ContainsKey(pptHlsDetailData.pageIndex))
                {
                    comment = pptHlsDetailData.Pages[pptHlsDetailData.pageIndex].comments;
                }
                PDSDisplayPptParam param = new PDSDisplayPptParam(pptHlsDetailData.pageIndex, comment);
                // The page text and owner UIs are set in the displayer's callback, where
                // displayer.TotalPageNum is read.
                displayer.Show(dataPackage.fileData, param,
                    delegate (System.Object inObj)
                    {                        
                        statusBar.StatusBarView.SetPageText(initPage, displayer.TotalPageNum);
                        statusBar.ShowOwnerVisibleUis(true);
                    },
                    null
                );

                // Created on the first Open and reused if the window is opened again.
                if (contentWindowModel == null)
                {
                    contentWindowModel = new PDSContentWindowPptMenuModel();
                }
                contentWindowModel.UpdateContentWindowData(this);
                contentWindowModel.SetGenericData(JsonUtility.ToJson(dataPackage.fileData));
            }
            else
            {
                Debug.LogError("[PDSContentWindowPptMenuController][Open] dataPackage is null");
                return;
            }

            GetPptFileHls(
                dataPackage.fileData.name,
                dataPackage.fileData.underFolder,
                OnGetPptHlsComplete
            );
        }

        /// <summary>
        /// Runs the full close path too, so casts, stream and listeners are released even when the
        /// object is destroyed without the close button.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            OnClose();
        }

        /// <summary>
        /// Uncasts every big screen this window is cast to, stops the stream, drops the event
        /// listeners, then restarts the wait that raises the close event.
        /// </summary>
        public void OnClose()
        {
            Debug.Log("[PDSContentWindowPptMenuController][OnCloseBtnPressUp][Enter]");

            if (isCastingToBigScreens != null)
            {
                for (int i = 0; i < isCastingToBigScreens.Length; i++)
                {
                    if (isCastingToBigScreens[i])
                    {
                        // Immediate uncast without moving the window back to the user, since the
                        // window is going away.
                        UnCastToScreen(i, null, null, true, false);
                    }
                }
            }

            StopPptHls();
            if (isRegisterSubregion)
            {
                EventBus.StopListeningEvent<EnterSubregionEvent>(OnLocalPlayerEnterSubregion);
                EventBus.StopListeningEvent<PrivateTalkStartEvent>(OnPrivateTalkStart);
                EventBus.StopListeningEvent<PrivateTalkStopEvent>(OnPrivateTalkStop);
                isRegisterSubregion = false;
            }

            if (null != waitUnCastingUnPublishingThenCloseCoroutine)
            {
                StopCoroutine(waitUnCastingUnPublishingThenCloseCoroutine);
                waitUnCastingUnPublishingThenCloseCoroutine = null;
            }
            waitUnCastingUnPublishingThenCloseCoroutine =
                StartCoroutine(WaitUnCastingUnPublishingThenClose());

            Debug.Log("[PDSContentWindowPptMenuController][OnCloseBtnPressUp][Leave]");
        }

        /// <summary>
        /// Polls each frame while an uncast or unpublish is still running, counting unscaled time
        /// so a zero time scale does not stall it, and gives up after five seconds; e.g. an
        /// unpublish answered after 1.2 s lets the close go out at about 1.2 s. One more frame
        /// always passes before PDSClosePptWindowEvent is raised for this object.
        /// </summary>
        private IEnumerator WaitUnCastingUnPublishingThenClose()
        {
            Debug.Log("[PDSContentWindowPptMenuController][WaitUnCastingUnPublishingThenClose]");

            float tempTimer = 0.0f;
            while (tempTimer < 5.0)
            {
                if (IsUncasting || IsUnPublishing)
                {
                    tempTimer += Time.unscaledDeltaTime;
                    yield return null;
                }
                else
                {
                    break;
                }
            }
            yield return null;
            EventBus.TriggerEvent<PDSClosePptWindowEvent>(
                new PDSClosePptWindowEvent(
                    Hand.RIGHT,
                    gameObject
                )
            );
        }

        /// <summary>
        /// Applies a published record: pose, title, HLS data, page and volume, then restarts the
        /// stream only when the stream URL or the page differs from what is loaded. A destroyed
        /// window is skipped before the base class sees the record; a null record reaches only the
        /// base class. inData.extraData is expected to hold PDSContentWindowPptExtraData JSON.
        /// </summary>
        public override void SetupPublishedContentWindowData(PublishedContentWindowData inData)
        {
            Debug.Log("[PDSContentWindowPptMenuController][SetupPublishedContentWindowData]");

            if (IsDestroyed)
            {
                Debug.LogError("[PDSContentWindowPptMenuController][SetupPublishedContentWindowData] This ppt window is destroyed, unable to setup data");
                return;
            }
            base.SetupPublishedContentWindowData(inData);

            if (inData != null)
            {
                transform.position = new Vector3(inData.posX, inData.posY, inData.posZ);
                transform.rotation = Quaternion.Euler(inData.rotEulerX, inData.rotEulerY, inData.rotEulerZ);
                transform.localScale = new Vector3(inData.scaleX, inData.scaleY, inData.scaleZ);

                FileOpUiEvents.SingleFileData currentData =
                    JsonUtility.FromJson<FileOpUiEvents.SingleFileData>(inData.genericData);

                PDSContentWindowPptExtraData currentExtraData = JsonUtility.FromJson<PDSContentWindowPptExtraData>(inData.extraData);
                // Pages below 1 in either record are taken as page 1 so the comparison below is
                // between real pages; e.g. a stored 0 against a loaded 1 counts as the same page.
                if (currentExtraData.currentPage <= 0)
                {
                    currentExtraData.currentPage = initPage;
                }
                if (pptHlsDetailData.pageIndex <= 0)
                {
                    pptHlsDetailData.pageIndex = initPage;
                }

                if (currentData != null)
                {
                    // Compared before pptHlsDetailData is replaced; e.g. another user turning from
                    // page 2 to 3 on the same stream gives isSameUrl true and isSamePage false, so
                    // the stream is played at page 3, while a record repeating the loaded URL and
                    // page leaves playback alone.
                    bool isSameUrl = currentExtraData.pptHlsData.GetHlsFullUrl().Equals(pptHlsDetailData.GetHlsFullUrl());
                    bool isSamePage = (currentExtraData.currentPage == pptHlsDetailData.pageIndex);
                    statusBar.StatusBarView.SetTitleText(currentData.name);
                    pptHlsDetailData = currentExtraData.pptHlsData;
                    // Run on every freshly parsed PptHlsData before its pages are used, as
                    // OnGetPptHlsComplete does too.
                    pptHlsDetailData.PostProcess();
                    pptHlsDetailData.pageIndex = currentExtraData.currentPage;

                    // The volume comes from the record, so a record published while the owner was
                    // muted (volume 0) plays silent here.
                    nowVolume = currentExtraData.volume;
                    Debug.Log(string.Format("[PDSContentWindowPptMenuController::SetupPublishedContentWindowData] currentIndex:{0}, currentData.Pages count:{1}, volume:{2}, isSameUrl:{3}, isSamePage:{4}", pptHlsDetailData.pageIndex, pptHlsDetailData.Pages.Count, nowVolume, isSameUrl, isSamePage));
                    if (!isSameUrl || !isSamePage)
                    {
                        PlayPptHls(pptHlsDetailData);
                    }
                    //hls SetVolume
                    SetVolumeByCheckRegion();
                    menuView.SetAudioVolume(nowVolume);
                    if (!isRegisterSubregion)
                    {
                        EventBus.StartListeningEvent<EnterSubregionEvent>(OnLocalPlayerEnterSubregion);
                        EventBus.StartListeningEvent<PrivateTalkStartEvent>(OnPrivateTalkStart);
                        EventBus.StartListeningEvent<PrivateTalkStopEvent>(OnPrivateTalkStop);
                        isRegisterSubregion = true;
                    }

                    // A window built from a record instead of Open has no package yet; it is made
                    // from the generic data, and the total page count is fetched, with -1 stored
                    // when the answer is not an integer.
                    if (dataPackage == null)
                    {
                        Debug.Log("[PDSContentWindowPptMenuController][SetupPublishedContentWindowData] dataPackage is null, create it");

                        dataPackage = new PDSPptDataPackage(currentData);
                        displayer.SetFileData(currentData);

                        displayer.GetPptTotalPageNumWebRequest(
                        delegate (string inStr)
                        {
                            int outPageNum = 0;
                            if (!int.TryParse(inStr, out outPageNum))
                            {
                                outPageNum = -1;
                            }
                            displayer.TotalPageNum = outPageNum;

                            Debug.Log("[PDSContentWindowPptMenuController][SetupPublishedContentWindowData] Set total page num to " + displayer.TotalPageNum);
                        }
                        );
                    }
                }
                else
                {
                    Debug.LogError("[PDSContentWindowPptMenuController][SetupPublishedContentWindowData] SingleFileData not found, close self");
                    OnClose();

                    string comment = "";
                    if (pptHlsDetailData.Pages.ContainsKey(pptHlsDetailData.pageIndex))
                    {
                        comment = pptHlsDetailData.Pages[pptHlsDetailData.pageIndex].comments;
                    }
                    PDSDisplayPptParam param = new PDSDisplayPptParam(pptHlsDetailData.pageIndex, comment);
                    displayer.Show(currentData, param, null, null);
                }
            }
        }
        #endregion

        private void OnLocalPlayerEnterSubregion(EnterSubregionEvent theEvent)
        {
            Debug.Log("[PDSContentWindowPptMenuController][OnLocalPlayerEnterSubregion]");
            SetVolumeByCheckRegion();
        }

        private void OnPrivateTalkStart(PrivateTalkStartEvent theEvent)
        {
            Debug.Log("[PDSContentWindowPptMenuController][OnPrivateTalkStart]");
            // This flag is overwritten from the private talk manager whenever one exists, so it
            // counts only when there is none.
            isPrivateTalkStart = true;
            SetVolumeByCheckRegion();
        }

        private void OnPrivateTalkStop(PrivateTalkStopEvent theEvent)
        {
            Debug.Log("[PDSContentWindowPptMenuController][OnPrivateTalkStop]");
            isPrivateTalkStart = false;
            SetVolumeByCheckRegion();
        }

        /// <summary>
        /// Two passes set the player volume in order: UpdateVolumeByRegion sets full, muted or
        /// zero, then AdjustVideoVolumeByPrivateTalkStatus may overwrite it, but only in the same
        /// region and unmuted; e.g. volume 75, same region, private talk on gives 75 then 7.
        /// </summary>
        private void SetVolumeByCheckRegion()
        {
            bool isInSameRegion = IsUserAndWindowAreInSameRegion();
            Debug.Log(string.Format("[PDSContentWindowPptMenuController::SetVolumeByCheckRegion]isInSameRegion:{0}", isInSameRegion));
            UpdateVolumeByRegion(isInSameRegion);
            AdjustVideoVolumeByPrivateTalkStatus(isInSameRegion);
        }

        /// <summary>
        /// Compares the subregion id at the window's position with the user's current region, or
        /// with a region passed in. An exception from the lookup counts as the same region, so the
        /// stream stays audible when the window's region cannot be found.
        /// </summary>
        private bool IsUserAndWindowAreInSameRegion(string userInWhichRegion = "")
        {
            string wndRegion = string.Empty;
            try
            {
                wndRegion = VRMeetingSubregionManager.instance.GetSubregionIdForPoint(transform.position);
            }
            catch (Exception e)
            {
                Debug.LogError("[PDSContentWindowPptMenuController][IsUserAndWindowAreInSameRegion] GetSubregionIdForPoint error: " + e + ", return true");
                return true;
            }

            // An empty argument means the local user's region is used; every call here passes
            // none.
            if (string.IsNullOrEmpty(userInWhichRegion))
            {
                userInWhichRegion = VRMeetingUserSubregionManager.instance.CurrentSelfRegion;
            }

            Debug.Log("[PDSContentWindowPptMenuController][IsUserAndWindowAreInSameRegion] Local user entered region: " + userInWhichRegion + ", in region:" + wndRegion);
            if (userInWhichRegion == wndRegion)
            {
                Debug.Log("[PDSContentWindowPptMenuController][IsUserAndWindowAreInSameRegion] same region return true");
                return true;
            }

            Debug.Log("[PDSContentWindowPptMenuController][IsUserAndWindowAreInSameRegion] different region return false");
            return false;
        }

        /// <summary>
        /// The calls through ?. do nothing before the first PlayPptHls has added the player
        /// component.
        /// </summary>
        private void UpdateVolumeByRegion(bool isSameRegion)
        {
            Debug.Log(string.Format("[PDSContentWindowPptMenuController][UpdateVolumeByRegion] isSameRegion: {0}, ppt", isSameRegion));
            if (isSameRegion == true)
            {
                if (isMute == false)
                {
                    Debug.Log(string.Format("[PDSContentWindowPptMenuController][UpdateVolumeByRegion] isMute false, set volume to {0}", nowVolume));

                    pptHlsPlayer?.SetVideoVolume(nowVolume);
                }
                else
                {
                    Debug.Log("[PDSContentWindowPptMenuController][UpdateVolumeByRegion] isMute true, set volume to 0");
                    pptHlsPlayer?.SetVideoVolume(0);
                }
            }
            else
            {
                Debug.Log("[PDSContentWindowPptMenuController][UpdateVolumeByRegion] not in same region, set volume to zero");
                pptHlsPlayer?.SetVideoVolume(0);
            }
        }

        /// <summary>
        /// Returns early in the cases where UpdateVolumeByRegion already set zero; the private talk
        /// state is refreshed from the manager when it exists.
        /// </summary>
        private void AdjustVideoVolumeByPrivateTalkStatus(bool isSameRegion)
        {
            Debug.Log(string.Format("[PDSContentWindowPptMenuController][AdjustVideoVolumeByPrivateTalkStatus] isMute{0}, isSameRegion:{1} isPrivateTalkStart:{2}", isMute, isSameRegion, isPrivateTalkStart));
            if (isSameRegion == false)
            {
                return; 
            }

            if (isMute)
            {
                return;
            }

            if (VRMeetingPrivateTalkManager.instance != null)
            {
                this.isPrivateTalkStart = VRMeetingPrivateTalkManager.instance.IsPrivateTalking();
                Debug.Log(string.Format("[PDSContentWindowPptMenuController][AdjustVideoVolumeByPrivateTalkStatus] IsPrivateTalking:{0}", isPrivateTalkStart));
            }

            if (isPrivateTalkStart)
            {
                // The cast truncates: 75 * 0.1 = 7.5 becomes 7, and any volume below 10 becomes 0.
                int adjustVolume = (int)(nowVolume * 0.1f);
                Debug.Log(string.Format("[PDSContentWindowPptMenuController][AdjustVideoVolumeByPrivateTalkStatus] isMute false, isPrivateTalkStart set volume to {0}", adjustVolume));
                pptHlsPlayer?.SetVideoVolume(adjustVolume);
            }
            else
            {
                Debug.Log(string.Format("[PDSContentWindowPptMenuController][AdjustVideoVolumeByPrivateTalkStatus] isMute false, isPrivateTalkStop, set volume to {0}", nowVolume));
                pptHlsPlayer?.SetVideoVolume(nowVolume);
            }
        }

        public override void SetupStatusBar()
        {
            base.SetupStatusBar();
            // Shows the current page against the displayer's total once the base status bar is set
            // up.
            statusBar.StatusBarView.SetPageText(pptHlsDetailData.pageIndex, displayer.TotalPageNum);
        }

        /// <summary>
        /// Unpublished: only redraws the page image locally and leaves the stream alone. Published:
        /// blocks input, sends the new page to the service without changing the owner, and only on
        /// success plays the stream at the new page and tells other users the page;
        /// PDSUpdatePublishDataStartEvent and PDSUpdatePublishDataEndEvent bracket the request.
        /// </summary>
        private void PlayToPage()
        {
            if (IsPublished == false)
            {
                string comment = "";
                if (pptHlsDetailData.Pages.ContainsKey(pptHlsDetailData.pageIndex))
                {
                    comment = pptHlsDetailData.Pages[pptHlsDetailData.pageIndex].comments;
                }
                PDSDisplayPptParam param = new PDSDisplayPptParam(pptHlsDetailData.pageIndex, comment);
                displayer.Show(dataPackage.fileData, param);
            }
            else
            {
                EventBus.TriggerEvent<PDSUpdatePublishDataStartEvent>(
                    new PDSUpdatePublishDataStartEvent(
                        this.gameObject.GetInstanceID()));

                menuView.SetBlockerActive(true, true);

                UpdateDataToServer(delegate (bool isSuccess, string inStr)
                {
                    menuView.SetBlockerActive(false, true);

                    EventBus.TriggerEvent<PDSUpdatePublishDataEndEvent>(
                        new PDSUpdatePublishDataEndEvent(
                            this.gameObject.GetInstanceID()));

                    if (isSuccess == false)
                    {
                        Debug.LogError("[PDSContentWindowPptMenuController][PlayToSpecifcPageAndUpdateDataIfInPublished] UpdateDataToServer fail");
                        VRMeetingDialogManager.instance.OpenDialog("DialogOptionOk",
                        VRMeetingDialogManager.DialogPriority.Error,
                        VRMeetingDialogManager.DialogType.Confirm,
                        "Publish fail",
                        "There's no available player can be use for publish!!",
                        OnDialogConfirmed);
                    }
                    else
                    {
                        PlayPptHls(pptHlsDetailData);
                        VRMeetingMultiplayerManager.instance.SendPptContentWindowChangePageMessage(
                            this.MyPublishedContentWindowData.guid, CurrentPage);
                    }
                }
                , isNeedToAssignOwner: false
                );
            }
        }

        private void OnDialogConfirmed()
        {
        }

        /// <summary>
        /// Picks the seek point for the page now in pageIndex, which callers set first; pageInfos
        /// is 0-based, so page 3 reads pageInfos[2]. Going back or replaying seeks to the page's
        /// start; going forward seeks to the transition into it, except when the new page is the
        /// last one, which seeks to its start; e.g. with 10 pages, moving to 4 uses
        /// pageInfos[3].transitionStartTime and moving to 10 uses pageInfos[9].pageStartTime.
        /// </summary>
        private void UpdatePlayerSeekTime(PageAct inPageAct)
        {
            Debug.Log("[PDSContentWindowPptMenuController][UpdatePlayerSeekTime][Enter] inPageAct : " + inPageAct + ", currentPlayerSeekTime : " + currentPlayerSeekTime);

            switch (inPageAct)
            {
                case PageAct.PagePrev:
                    if (pptHlsDetailData != null)
                    {
                        pptHlsDetailData.playerSeekPosition = pptHlsDetailData.pageInfos[pptHlsDetailData.pageIndex - 1].pageStartTime;
                    }

                    break;
                case PageAct.PageNext:
                    if (pptHlsDetailData.pageIndex < displayer.TotalPageNum)
                    {
                        if (pptHlsDetailData != null)
                        {
                            pptHlsDetailData.playerSeekPosition = pptHlsDetailData.pageInfos[pptHlsDetailData.pageIndex - 1].transitionStartTime;
                        }
                    }
                    else
                    {
                        if (pptHlsDetailData != null)
                        {
                            pptHlsDetailData.playerSeekPosition = pptHlsDetailData.pageInfos[pptHlsDetailData.pageIndex - 1].pageStartTime;
                        }
                    }
                    break;
                case PageAct.PageReplay:
                    if (pptHlsDetailData != null)
                    {
                        pptHlsDetailData.playerSeekPosition = pptHlsDetailData.pageInfos[pptHlsDetailData.pageIndex - 1].pageStartTime;
                    }
                    break;

                default:
                    Debug.LogError("[PDSContentWindowPptMenuController][UpdatePlayerSeekTime] Unknown PageAct : " + inPageAct);
                    break;
            }
            Debug.Log("[PDSContentWindowPptMenuController][UpdatePlayerSeekTime][Leave] currentPlayerSeekTime : " + pptHlsDetailData.playerSeekPosition);
        }

        public void ShowNextPage()
        {
            // A page below 1 is first raised to 1, so from 0 the next page is 2.
            if (pptHlsDetailData.pageIndex < 1)
            {
                pptHlsDetailData.pageIndex = 1;
            }

            pptHlsDetailData.pageIndex += 1;
            // Stops at the last page, e.g. page 10 of 10 stays 10 and seeks to its start again.
            if (pptHlsDetailData.pageIndex > displayer.TotalPageNum)
            {
                pptHlsDetailData.pageIndex = displayer.TotalPageNum;
            }

            Debug.Log("[PDSContentWindowPptMenuController][ShowNextPage] currentPage : " + pptHlsDetailData.pageIndex
                + ", total page : " + displayer.TotalPageNum);

            string comment = "";
            if (pptHlsDetailData.Pages.ContainsKey(pptHlsDetailData.pageIndex))
            {
                comment = pptHlsDetailData.Pages[pptHlsDetailData.pageIndex].comments;
            }
            PDSDisplayPptParam param = new PDSDisplayPptParam(pptHlsDetailData.pageIndex, comment);
            displayer.Show(dataPackage.fileData, param);

            statusBar.StatusBarView.SetPageText(pptHlsDetailData.pageIndex, displayer.TotalPageNum);

            UpdatePlayerSeekTime(PageAct.PageNext);
            PlayToPage();
        }

        /// <summary>
        /// Stops at page 1, e.g. from page 1 it stays 1 and seeks to page 1's start. The image is
        /// not redrawn here; PlayToPage does that when the window is unpublished.
        /// </summary>
        public void ShowPreviousPage()
        {
            pptHlsDetailData.pageIndex -= 1;
            if (pptHlsDetailData.pageIndex <= 1)
            {
                pptHlsDetailData.pageIndex = 1;
            }

            Debug.Log("[PDSContentWindowPptMenuController][ShowPreviousPage] currentPage : " + pptHlsDetailData.pageIndex);

            statusBar.StatusBarView.SetPageText(pptHlsDetailData.pageIndex, displayer.TotalPageNum);

            UpdatePlayerSeekTime(PageAct.PagePrev);
            PlayToPage();
        }

        /// <summary>
        /// Clamps the request into 1..TotalPageNum, upper bound first: 15 of 10 becomes 10 and -2
        /// becomes 1, and with a total of -1 from a failed count any page ends at 1. The seek is
        /// always a replay, so the page's start is used whichever way the jump went.
        /// </summary>
        public void ShowSpecificPage(int inPage)
        {
            pptHlsDetailData.pageIndex = inPage;
            if (pptHlsDetailData.pageIndex > displayer.TotalPageNum)
            {
                pptHlsDetailData.pageIndex = displayer.TotalPageNum;
            }
            if (pptHlsDetailData.pageIndex <= 0)
            {
                pptHlsDetailData.pageIndex = initPage;
            }

            Debug.Log("[PDSContentWindowPptMenuController][ShowSpecificPage] currentPage : " + pptHlsDetailData.pageIndex
                + ", total page : " + displayer.TotalPageNum);

            string comment = "";
            if (pptHlsDetailData.Pages.ContainsKey(pptHlsDetailData.pageIndex))
            {
                comment = pptHlsDetailData.Pages[pptHlsDetailData.pageIndex].comments;
            }
            PDSDisplayPptParam param = new PDSDisplayPptParam(pptHlsDetailData.pageIndex, comment);
            displayer.Show(dataPackage.fileData, param);

            statusBar.StatusBarView.SetPageText(pptHlsDetailData.pageIndex, displayer.TotalPageNum);

            UpdatePlayerSeekTime(PageAct.PageReplay);
            PlayToPage();
        }

        public void ReplayCurrentPage()
        {
            Debug.Log("[PDSContentWindowPptMenuController][ReplayCurrentPage] currentPage : " + pptHlsDetailData.pageIndex);

            UpdatePlayerSeekTime(PageAct.PageReplay);
            PlayToPage();
        }

        /// <summary>
        /// Applies a page change sent by another user: the direction against the current page picks
        /// the seek point as in UpdatePlayerSeekTime, e.g. 3 to 5 seeks to page 5's transition. The
        /// page is written into the stored extra data and the stream is played again; nothing is
        /// sent back, and the page is not clamped. When the generic data does not parse, the local
        /// page and seek stay as they were, but the extra data and the replay still happen.
        /// </summary>
        public void BeRequestToShowSpecificPage(int inPageIndex)
        {
            Debug.Log("[PDSContentWindowPptMenuController][BeRequestToShowSpecificPage] inPageIndex : " + inPageIndex);

            if (myPublishedContentWindowData == null)
            {
                Debug.LogError("[PDSContentWindowPptMenuController][BeRequestToShowSpecificPage] No myPublishedContentWindowData, this one should be not published one");
                return;
            }

            FileOpUiEvents.SingleFileData genericData =
                        JsonUtility.FromJson<FileOpUiEvents.SingleFileData>(
                        this.myPublishedContentWindowData.genericData);

            if (genericData != null)
            {
                PageAct tempPageAct = PageAct.PageReplay;
                if (inPageIndex > pptHlsDetailData.pageIndex)
                {
                    tempPageAct = PageAct.PageNext;
                }
                else if (inPageIndex < pptHlsDetailData.pageIndex)
                {
                    tempPageAct = PageAct.PagePrev;
                }

                pptHlsDetailData.pageIndex = inPageIndex;

                UpdatePlayerSeekTime(tempPageAct);

                statusBar.StatusBarView.SetPageText(inPageIndex, displayer.TotalPageNum);
            }
            else
            {
                Debug.LogError("[PDSContentWindowPptMenuController][BeRequestToShowSpecificPage] Unable to parse data from genericData");
            }

            if (myPublishedContentWindowData != null && myPublishedContentWindowData.extraData != null)
            {
                PDSContentWindowPptExtraData extraData =
                    JsonUtility.FromJson<PDSContentWindowPptExtraData>(
                        myPublishedContentWindowData.extraData);

                if (extraData != null)
                {
                    extraData.currentPage = inPageIndex;
                    Debug.Log("[PDSContentWindowPptMenuController][BeRequestToShowSpecificPage] Change the page in extra data to : " + extraData.currentPage);

                    this.myPublishedContentWindowData.extraData = JsonUtility.ToJson(extraData);
                }
            }
            PlayPptHls(pptHlsDetailData);
        }

        /// <summary>
        /// Takes another user's volume as the window's volume without publishing it again; isMute
        /// is left as it was, so a local mute still results in silence.
        /// </summary>
        public void BeRequestToChangeVolume(int volume)
        {
            Debug.Log("[PDSContentWindowPptMenuController][BeRequestToChangeVolume] volume : " + volume);
            if (myPublishedContentWindowData == null)
            {
                Debug.LogError("[PDSContentWindowPptMenuController][BeRequestToChangeVolume] No myPublishedContentWindowData, this one should be not published one");
                return;
            }

            nowVolume = volume;
            SetVolumeByCheckRegion();
            menuView.SetAudioVolume(nowVolume);
        }

        /// <summary>
        /// Asks the web service for the file's HLS data, sending name, folder, room token, user id
        /// and the current page; the answer goes to inCb, failures go to OnOpenPptRequestError.
        /// </summary>
        private void GetPptFileHls(string inFilename, string inUnderFolder, CallbackDefs.StringDelegate inCb = null)
        {
            Debug.Log("[PDSContentWindowPptMenuController][GetPptFileHls] screenIdx:, file name : "
                + inFilename + ", folder:" + inUnderFolder);

            FileNameTokenUid tempData = new FileNameTokenUid();
            tempData.filepath = inFilename;
            tempData.underFolder = inUnderFolder;
            tempData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            if (VRMeetingDataManager.instance.UsersData.Me != null)
            {
                tempData.Uid = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            }
            else
            {
                Debug.LogError("[PDSContentWindowPptMenuController][GetPptFileHls] Unable to get user ID");
                // Without a local user a fixed id is sent instead.
                tempData.Uid = "1";
            }

            tempData.PageIndex = pptHlsDetailData.pageIndex;

            VrMeetingWebServiceHelper webService = new VrMeetingWebServiceHelper();
            webService.GetPptHlsData(
                tempData, inCb, OnOpenPptRequestError
            );
        }

        /// <summary>
        /// The answer is a container whose data field is itself JSON text, so it is parsed twice.
        /// When the inner parse gives null, the method returns before the blocker line below.
        /// </summary>
        private void OnGetPptHlsComplete(string inStr)
        {
            Debug.Log("[PDSContentWindowPptMenuController][OnGetPptHlsComplete] inStr : " + inStr);
            PptHlsContainer tempContainer = JsonUtility.FromJson<PptHlsContainer>(inStr);
            if (tempContainer != null)
            {
                pptHlsDetailData = JsonUtility.FromJson<PptHlsData>(tempContainer.data);
                if (pptHlsDetailData == null)
                {
                    Debug.LogError("[PDSContentWindowPptMenuController][OnGetPptHlsComplete] Error when parsing data from server");
                    return;
                }

                pptHlsDetailData.PostProcess();
            }
            else
            {
                Debug.LogError("[PDSContentWindowPptMenuController][OnGetPptHlsComplete] Parse PPT HLS data failed, raw string : " + inStr);
            }

            menuView.SetBlockerActive(false, true);
        }


        /// <summary>
        /// Reports the failed request through FileRequestErrorEvent and lifts the blocker that Open
        /// showed.
        /// </summary>
        void OnOpenPptRequestError(string inStr)
        {
            Debug.LogError("[PDSContentWindowPptMenuController][OnOpenPptRequestError] Err : " + inStr);

            EventBus.TriggerEvent<FileRequestErrorEvent>(
                new FileRequestErrorEvent(
                    ""
                )
            );

            menuView.SetBlockerActive(false, true);
        }

        /// <summary>
        /// Sets the published flags first and gets or creates the movie player; with none, the
        /// flags are undone and a dialog is shown. The full state is then sent with this user as
        /// owner. On failure the player is destroyed, the flags are undone and a big screen cast is
        /// undone through the cast menu. On success the window is rebuilt from the record the
        /// service returned, others are told its guid, and the self-publish and window-count events
        /// fire.
        /// </summary>
        public void PublishWindow()
        {
            Debug.Log("[PDSContentWindowPptMenuController][PublishWindow][Enter]");

            IsPublished = true;
            isSelfPublished = true;
            if (GetHlsPlayer() == null)
            {
                Debug.LogError("[PDSContentWindowPptMenuController][PublishWindow] cannot get a hls player return");
                IsPublished = false;
                isSelfPublished = false;
                VRMeetingDialogManager.instance.OpenDialog("DialogOptionOk",
              VRMeetingDialogManager.DialogPriority.Error,
              VRMeetingDialogManager.DialogType.Confirm,
              "Publish fail",
              "There's no available player can be use for publish!! please exit application and launch application again",
              OnDialogConfirmed);
                return;
            }

            menuView.SetBlockerActive(true, true);

            UpdateDataToServer(
                delegate (bool isSuccess, string inStr)
                {
                    menuView.SetBlockerActive(false, true);
                    if (isSuccess == false)
                    {
                        DestroyNowHlsPlayer();
                        IsPublished = false;
                        isSelfPublished = false;

                        VRMeetingDialogManager.instance.OpenDialog("DialogOptionOk",
                       VRMeetingDialogManager.DialogPriority.Error,
                       VRMeetingDialogManager.DialogType.Confirm,
                       "Publish fail",
                       "Update data to server fail!!",
                       OnDialogConfirmed);


                        bool wasCastAsBigScreen = false;
                        int whichBigScreenIndex = -1;
                        List<int> bigScrnIndice = GetCastingToBigScreenIndice();
                        for (int i = 0; i < bigScrnIndice.Count; i++)
                        {
                            if (IsCastingToBigScreen(bigScrnIndice[i]))
                            {
                                wasCastAsBigScreen = true;
                                whichBigScreenIndex = bigScrnIndice[i];

                                Debug.Log("[PDSContentWindowPptMenuController][PublishWindow] Was casting as big screen, index : " + whichBigScreenIndex);
                                break;
                            }
                        }

                        if (wasCastAsBigScreen)
                        {
                            Debug.Log("[PDSContentWindowPptMenuController][PublishWindow] Try to uncast big screen, index : " + whichBigScreenIndex);
                            statusBar.StatusBarView.CastToScreenSubMenu.
                                ForceClickUnCastToScreenBtnAndNoMoveBack(whichBigScreenIndex, true);
                        }
                    }
                    else
                    {
                        IsPublished = true;
                        isSelfPublished = true;

                        PublishedContentWindowData tempData =
                            JsonUtility.FromJson<PublishedContentWindowData>(inStr);
                        if (tempData != null)
                        {
                            //first page =1 
                            pptHlsDetailData.pageIndex = 1;

                            this.SetupPublishedContentWindowData(tempData);

                            Debug.Log("[PDSContentWindowPptMenuController][PublishWindow][UpdateDataToServer] Published a content window, guid : " + this.myPublishedContentWindowData.guid);
                        }
                        else
                        {
                            Debug.LogError("[PDSContentWindowPptMenuController][PublishWindow][UpdateDataToServer] Unable to parse the return data, raw data : " + inStr);
                        }

                        Debug.Log("[PDSContentWindowPptMenuController][PublishWindow] Tell others I published window, guid : " + MyPublishedContentWindowData.guid);
                        VRMeetingMultiplayerManager.instance.SendPublishNewContentWindowMessage(MyPublishedContentWindowData.guid);

                        if (MyPublishedContentWindowData != null)
                        {
                            EventBus.TriggerEvent<PDSPublishSelfWindowEvent>(
                                new PDSPublishSelfWindowEvent(
                                    MyPublishedContentWindowData.guid
                                )
                            );
                        }

                        EventBus.TriggerEvent<PDSContentWindowNumChangedEvent>(
                            new PDSContentWindowNumChangedEvent(
                                this.gameObject.GetInstanceID()
                            )
                        );

                        // A window already cast to a big screen switches its status bar to cast
                        // mode.
                        List<int> castingToBigScreenIndice = GetCastingToBigScreenIndice();
                        Debug.Log("[PDSContentWindowPptMenuController][PublishWindow] GetCastingToBigScreenIndice count : " + castingToBigScreenIndice.Count);

                        if (castingToBigScreenIndice.Count > 0)
                        {
                            statusBar.SetToCastToBigScreenMode();
                        }

                        SetLaserPenColliderActive(true);
                    }
                }
            );

            Debug.Log("[PDSContentWindowPptMenuController][PublishWindow][Leave]");
        }

        /// <summary>
        /// Rebuilds the whole extra data from the current state each time: page, total, HLS data
        /// and volume, with 0 sent while muted (muted at 60 sends 0). It is stored with the file
        /// JSON in the published record, version and room token are stamped, the owner is set to
        /// this user unless isNeedToAssignOwner is false, and the record is sent. dataPackage must
        /// already be set.
        /// </summary>
        private void UpdateDataToServer(
            UpdateToServerCallback inCb = null,
            bool isNeedToAssignOwner = true
        )
        {
            updateDataToServerCb = inCb;

            PDSContentWindowPptExtraData extraData = new PDSContentWindowPptExtraData();
            extraData.currentPage = pptHlsDetailData.pageIndex;
            extraData.totalPage = displayer.TotalPageNum;

            extraData.pptHlsData = pptHlsDetailData;

            int publishedVolume = isMute ? 0 : nowVolume;
            extraData.volume = publishedVolume;
            UpdatePublishedContentWindowData(
                JsonUtility.ToJson(dataPackage.fileData),
                JsonUtility.ToJson(extraData)
            );

            // The same object as the published record, so the owner, version and token written
            // below land in that record.
            UpdatePublishedContentWindowInputData tempData = this.myPublishedContentWindowData;
            if (isNeedToAssignOwner)
            {
                tempData.ownerId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
                tempData.ownerName = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
            }
            tempData.version = Version.GetFullVersion();
            tempData.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

            VrMeetingWebServiceHelper webService = new VrMeetingWebServiceHelper();
            webService.UpdateContentWindowDataRequest(
                tempData, OnUpdateContentWindowDataRequestComplete,
                OnUpdateContentWindowDataRequestFailed
            );
        }

        /// <summary>
        /// Hands the service's answer, the stored record as JSON, to the pending callback once.
        /// </summary>
        private void OnUpdateContentWindowDataRequestComplete(string inStr)
        {
            Debug.Log("[PDSContentWindowPptMenuController][OnUpdateContentWindowDataRequestComplete]");
            if (updateDataToServerCb != null)
            {
                updateDataToServerCb(true, inStr);
                updateDataToServerCb = null;
            }
        }

        /// <summary>
        /// Same as the success path, with false and the error text.
        /// </summary>
        private void OnUpdateContentWindowDataRequestFailed(string inErr)
        {
            Debug.LogError("[PDSContentWindowPptMenuController][OnUpdateContentWindowDataRequestFailed] inErr : " + inErr);
            if (updateDataToServerCb != null)
            {
                updateDataToServerCb(false, inErr);
                updateDataToServerCb = null;
            }
        }

        /// <summary>
        /// Only for a published window: prepares the follow-up, marks IsUnPublishing, sends the
        /// delete request and blocks input. The follow-up runs on either answer, so the window ends
        /// up unpublished locally, others are told to delete it and the stream stops whether or not
        /// the service deleted the record.
        /// </summary>
        public void UnPublishWindow()
        {
            Debug.Log("[PDSContentWindowPptMenuController][UnPublishWindow] IsPublished : " + IsPublished);
            if (IsPublished)
            {
                Debug.Log("[PDSContentWindowPptMenuController][UnPublishWindow] try to unpublish window, guid : " + myPublishedContentWindowData.guid);

                unPublishWindowCb = delegate ()
                {
                    menuView.SetBlockerActive(false, true);

                    Debug.Log("[PDSStatusBarForPptWindowController][UnPublishWindow] Tell others I unpublished window, guid : " + MyPublishedContentWindowData.guid);
                    VRMeetingMultiplayerManager.instance.SendDeleteContentWindowMessage(MyPublishedContentWindowData.guid, statusBar.GetTimeStampInMiliSec());

                    if (MyPublishedContentWindowData != null)
                    {
                        EventBus.TriggerEvent<PDSUnPublishSelfWindowEvent>(
                            new PDSUnPublishSelfWindowEvent(
                                MyPublishedContentWindowData.guid
                            )
                        );
                    }

                    StopPptHls();
                    IsPublished = false;
                    isSelfPublished = false;
                    if (!IsDestroyed)
                    {
                        EventBus.TriggerEvent<PDSContentWindowNumChangedEvent>(
                            new PDSContentWindowNumChangedEvent(
                                this.gameObject.GetInstanceID()
                            )
                        );
                    }

                    // Passing null reaches only the base class, since this override does nothing
                    // else for a null record.
                    SetupPublishedContentWindowData(null);
                };

                UpdatePublishedContentWindowInputData tempData = this.myPublishedContentWindowData;
                tempData.version = Version.GetFullVersion();
                tempData.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

                // Set before the request so WaitUnCastingUnPublishingThenClose holds a close until
                // either answer clears it.
                IsUnPublishing = true;
                VrMeetingWebServiceHelper webService = new VrMeetingWebServiceHelper();
                webService.DeleteContentWindowDataRequest(
                    tempData, OnDeleteContentWindowDataRequestComplete,
                    OnDeleteContentWindowDataRequestFailed
                );

                menuView.SetBlockerActive(true, true);
            }
        }

        /// <summary>
        /// Telemetry is sent only on success. The guid is emptied after the follow-up, which still
        /// reads it for its messages.
        /// </summary>
        private void OnDeleteContentWindowDataRequestComplete(string inStr)
        {
            Debug.Log("[PDSContentWindowPptMenuController][OnDeleteContentWindowDataRequestComplete] inStr : " + inStr);
            IsUnPublishing = false;

            EventBus.TriggerEvent<TelemetryStopSharingContentEvent>(
                    new TelemetryStopSharingContentEvent(
                        TelemetryContentCategory.File,
                        FileType.PowerPoint,
                        TelemetrySharingTarget.PublicPanel
                    )
                );

            if (unPublishWindowCb != null)
            {
                unPublishWindowCb();
                unPublishWindowCb = null;
            }
            if (myPublishedContentWindowData != null)
            {
                myPublishedContentWindowData.guid = "";
            }
        }

        private void OnDeleteContentWindowDataRequestFailed(string inErr)
        {
            Debug.LogError("[PDSContentWindowPptMenuController][OnDeleteContentWindowDataRequestFailed] inErr : " + inErr);
            IsUnPublishing = false;

            if (unPublishWindowCb != null)
            {
                unPublishWindowCb();
                unPublishWindowCb = null;
            }
        }

        /// <summary>
        /// Creates the record on first use, then always refreshes its pose from the transform and
        /// overwrites the type, generic and extra data, so the next record sent reflects where the
        /// window is now.
        /// </summary>
        public void UpdatePublishedContentWindowData(
            string inGenericData,
            string inExtraData
            )
        {
            if (myPublishedContentWindowData == null)
            {
                PublishedContentWindowData tempData =
                    new PublishedContentWindowData();
                tempData.contentType = "ppt";
                tempData.genericData = inGenericData;
                tempData.extraData = inExtraData;

                myPublishedContentWindowData = tempData;
            }

            RecordTransformAndUpdateToPublishedContentWindowData();
            myPublishedContentWindowData.contentType = "ppt";
            myPublishedContentWindowData.genericData = inGenericData;
            myPublishedContentWindowData.extraData = inExtraData;
        }

        #region Override of super

        /// <summary>
        /// Re-evaluates the status bar buttons whenever the number of windows changes. When the
        /// record belongs to this user, has no owner, or does not exist yet, the buttons follow the
        /// manager's limits. A window cast to a big screen then overrides all of that, disabling
        /// publish, unpublish and both scale buttons.
        /// </summary>
        protected override void OnPDSContentWindowNumChangedEvent(
            PDSContentWindowNumChangedEvent inEvent
            )
        {
            Debug.Log("[PDSContentWindowPptMenuController][OnPDSContentWindowNumChangedEvent][Enter]");

            base.OnPDSContentWindowNumChangedEvent(inEvent);

            SetupOwnerButtons();
            statusBar.StatusBarView.SetOpenCastToBigScrnMenuBtnByBigScrnNum();

            bool isChangedByMe = false;
            if (this.myPublishedContentWindowData != null)
            {
                if (
                    this.myPublishedContentWindowData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id ||
                    string.IsNullOrEmpty(this.myPublishedContentWindowData.ownerId)
                   )
                {
                    isChangedByMe = true;
                }
            }
            else
            {
                isChangedByMe = true;
            }

            if (isChangedByMe)
            {
                if (ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPrivatePptNumberLimit())
                {
                    this.statusBar.StatusBarView.SetUnPublishBtnEnable(false);
                }
                else
                {
                    this.statusBar.StatusBarView.SetUnPublishBtnEnable(true);
                }

                // Checked after the private limit, so when both limits are exceeded unpublish ends
                // up enabled; casting is then allowed only for a window this user published.
                if (ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPublishedPptNumberLimit())
                {
                    this.statusBar.StatusBarView.SetPublishBtnEnable(false);
                    this.statusBar.StatusBarView.SetUnPublishBtnEnable(true);
                    statusBar.StatusBarView.SetCastRootBtnEnable(isSelfPublished);
                }
                else
                {
                    this.statusBar.StatusBarView.SetPublishBtnEnable(true);
                    statusBar.StatusBarView.SetCastRootBtnEnable(true);
                }
            }

            if (GetCastingToBigScreenIndice().Count > 0)
            {
                Debug.Log("[PDSContentWindowPptMenuController][OnPDSContentWindowNumChangedEvent] This is a window cast as big screen, need to disable scale and publish buttons");

                this.statusBar.StatusBarView.SetPublishBtnEnable(false);
                this.statusBar.StatusBarView.SetUnPublishBtnEnable(false);

                this.statusBar.StatusBarView.SetOpenScaleMenuBtnEnable(false);
                this.statusBar.StatusBarView.SetCloseScaleMenuBtnEnable(false);
            }

            Debug.Log("[PDSContentWindowPptMenuController][OnPDSContentWindowNumChangedEvent][Leave]");
        }

        #endregion

        /// <summary>
        /// Called once per UpdateDataToServer with success and either the returned record JSON or
        /// the error text.
        /// </summary>
        [System.Serializable]
        public delegate void UpdateToServerCallback(
            bool isSuccess,
            string inStr
            );

        #region Hls Relative

        /// <summary>
        /// Gets or creates this window's movie player, renders it to the movie plane, hooks the
        /// buffering, URL-reset and first-frame callbacks, and hands it with the HLS data to the
        /// VRMeetingPptHlsPlayer component, which is added on first use. A missing player or
        /// missing data destroys the player instead of playing.
        /// </summary>
        public void PlayPptHls(PptHlsData nowPptHlsData)
        {
            Debug.Log("[PDSContentWindowPptMenuController][Enter][PlayPptHls] HLS URL");
            MovieTexture tempPlayer = GetHlsPlayer();
            if (tempPlayer == null)
            {
                Debug.LogError("[PDSContentWindowPptMenuController][Enter][PlayPptHls] cannot get a hls player return");
                DestroyNowHlsPlayer();
                return;
            }

            if (nowPptHlsData == null)
            {
                Debug.LogError("[PDSContentWindowPptMenuController][Enter][PlayPptHls] nowPptHlsData is null return");
                DestroyNowHlsPlayer();
                return;
            }

            if (pptHlsPlayer == null)
            {
                pptHlsPlayer = gameObject.AddComponent<VRMeetingPptHlsPlayer>();
            }

            tempPlayer.SetTextureToVideoTexture(menuView.MoviePlane);
            tempPlayer.OnBufferingChanged = OnBufferingChanged;
            tempPlayer.OnResetVideoUrl = OnResetVideoUrl;
            // Cleared first so repeated plays do not add one more first-frame handler each time.
            tempPlayer.RemoveAllRenderFirstFrameEvent();
            tempPlayer.addRenderFirstFrameEvent(OnRenderFirstFrame);
            pptHlsPlayer.SetData(tempPlayer, nowPptHlsData);

            // The blocker appears only when the player is neither paused nor started;
            // OnRenderFirstFrame lifts it.
            if (tempPlayer.GetState() != HTCMoviePlayer.MovieTexture.State.Pause && tempPlayer.GetState() != HTCMoviePlayer.MovieTexture.State.Start)
            {
                menuView.SetBlockerActive(true, true);

            }
            pptHlsPlayer.ShowPptHls();
            menuView.ShowVideo();
            Debug.Log("[PDSContentWindowPptMenuController][Leave][PlayPptHls]");
        }

        /// <summary>
        /// Removes the page driver component, then, while the object still exists, detaches the
        /// texture and switches the view back to the image; the player itself is destroyed last.
        /// </summary>
        public void StopPptHls()
        {
            Debug.Log("[PDSContentWindowPptMenuController][Enter][StopPptHls]");

            if (bufferingUICoroutine != null)
            {
                StopCoroutine(bufferingUICoroutine);
                bufferingUICoroutine = null;
            }

            if (pptHlsPlayer != null)
            {
                Destroy(pptHlsPlayer);
                pptHlsPlayer = null;
            }

            if (IsDestroyed == false)
            {
                // false so the lookup does not create a player only to have it destroyed below.
                var tempPlayer = GetHlsPlayer(false);
                if (tempPlayer != null)
                {
                    tempPlayer.RemoveVideoTexture(menuView.MoviePlane);
                }

                menuView.ShowImage();
                menuView.SetBlockerActive(false, true);
            }

            DestroyNowHlsPlayer();
        }

        /// <summary>
        /// Shows the blocker while buffering. The 40th buffering notification in a row without a
        /// non-buffering one stops the player and, only when published, plays the current page
        /// again; an unpublished window stays stopped.
        /// </summary>
        private void OnBufferingChanged(object obj, bool isBuffering)
        {
            Debug.LogFormat(string.Format("[PDSContentWindowPptMenuController][OnBufferingChanged] isBuffering:{0}", isBuffering));
            menuView.SetBlockerActive(isBuffering, true);
            if (isBuffering)
            {
                bufferingCount++;
            }
            else
            {
                bufferingCount = 0;
            }

            if (bufferingCount >= MaxBufferingCount)
            {
                Debug.LogWarning(string.Format("[PDSContentWindowMovMenuController][OnBufferingChanged] bufferingCount is {0}, and exceed {1}, restart player", bufferingCount, MaxBufferingCount));
                GetHlsPlayer().StopImmediately();
                if (IsPublished == true)
                {
                    PlayPptHls(pptHlsDetailData);
                }
            }
        }

        private void OnResetVideoUrl(object obj, EventArgs args)
        {
            Debug.LogFormat("[PDSContentWindowPptMenuController][OnResetVideoUrl]");
            if (pptHlsPlayer != null)
            {
                // Passed on to the page driver, which exists only after PlayPptHls.
                pptHlsPlayer.ResetDelayControllPptHlsMovie();
            }
        }
        /// <summary>
        /// The first rendered frame lifts the blocker shown by PlayPptHls and applies the region
        /// and private-talk volume to the new stream.
        /// </summary>
        private void OnRenderFirstFrame()
        {
            Debug.LogFormat("[PDSContentWindowPptMenuController][OnRenderFirstFrame]");
            menuView.SetBlockerActive(false, true);
            SetVolumeByCheckRegion();
        }

        /// <summary>
        /// Slider callback: sets the player directly, without the region and private talk checks,
        /// and derives mute from the value, e.g. 0 mutes, while 42.7 unmutes and stores 42. Without
        /// a player nothing changes, not even nowVolume. Publishing waits for the press-up.
        /// </summary>
        public void OnVolumeChanged(float volume)
        {
            MovieTexture player = GetHlsPlayer();

            if (player == null)
            {
                return;
            }
            player.SetVolume(volume);
            if (volume == 0)
            {
                isMute = true;
                menuView.SetMute(true);
            }
            else
            {
                isMute = false;
                menuView.SetMute(false);
            }

            nowVolume = (int)volume;
        }

        /// <summary>
        /// Publishes only when the slider is released, so a drag sends one update instead of one
        /// per step.
        /// </summary>
        public void OnVolumeBarPressUp(Hand hand, InputInfo info)
        {
            UpdateVolumeInfoInPublished();
        }

        public void OnAudioBtnClicked()
        {
            MovieTexture player = GetHlsPlayer();
            if (player == null)
            {
                return;
            }

            // Flipped before the slider is moved; muting remembers the player's own volume, and
            // unmuting puts that value back on the slider.
            isMute = !isMute;
            if (isMute == true)
            {
                muteBeforeVolume = (int)player.GetVolume();
                menuView.SetAudioVolume(0);
            }
            else
            {
                menuView.SetAudioVolume(muteBeforeVolume);
            }

            UpdateVolumeInfoInPublished();
        }

        /// <summary>
        /// Unpublished windows keep the volume locally. Published ones send the state without
        /// changing the owner and, on success, tell others the volume, 0 while muted.
        /// </summary>
        private void UpdateVolumeInfoInPublished()
        {
            if (IsPublished == false)
            {
                return;
            }

            menuView.SetBlockerActive(true, true);

            UpdateDataToServer(
                delegate (bool isSuccess, string inStr)
                {
                    menuView.SetBlockerActive(false, true);

                    if (isSuccess == false)
                    {
                        Debug.LogError("[PDSContentWindowPptMenuController][UpdateVolumeInfoInPublished] UpdateDataToServer fail");
                        VRMeetingDialogManager.instance.OpenDialog("DialogOptionOk",
                        VRMeetingDialogManager.DialogPriority.Error,
                        VRMeetingDialogManager.DialogType.Confirm,
                        "Fail",
                        "Update volume fail!!",
                        OnDialogConfirmed);
                    }
                    else
                    {
                        var volume = isMute ? 0 : nowVolume;
                        VRMeetingMultiplayerManager.instance.SendPptContentWindowChangeVolumeMessage(
                            this.MyPublishedContentWindowData.guid, volume);
                    }
                }, isNeedToAssignOwner: false
            );
        }

        /// <summary>
        /// Looks up this window's player by user id + PptWindow + index, so index 3 gives a key
        /// ending in PptWindow3; creates a LocalAndHLS player when missing unless
        /// createWhenNotFound is false. Null comes back when nothing is found and none is created,
        /// or when Create gives none.
        /// </summary>
        private MovieTexture GetHlsPlayer(bool createWhenNotFound = true)
        {
            string key = VRMeetingDataManager.instance.UsersData.Me.Profile.Id + pptWindowName + nowMovieTextureIdx;
            MovieTexture temp = ManagerComponent<MovieTextureManager>.Instance.Get(key);

            if (temp == null)
            {
                if (createWhenNotFound)
                {
                    temp = ManagerComponent<MovieTextureManager>.Instance.Create(
                        key,
                        IMediaPlayer.StreamProtocol.LocalAndHLS,
                        false
                    );
                }

            }
            Debug.Log("[PDSContentWindowPptMenuController][GetHlsPlayer] key:" + key);
            return temp;
        }

        /// <summary>
        /// Unhooks the callbacks set in PlayPptHls before destroying, so the player no longer calls
        /// back into this window; does nothing when no player exists under the key.
        /// </summary>
        private void DestroyNowHlsPlayer()
        {
            string key = VRMeetingDataManager.instance.UsersData.Me.Profile.Id + pptWindowName + nowMovieTextureIdx;
            MovieTexture temp = ManagerComponent<MovieTextureManager>.Instance.Get(key);

            if (temp != null)
            {
                temp.OnBufferingChanged = null;
                temp.OnResetVideoUrl = null;
                temp.RemoveAllRenderFirstFrameEvent();
                ManagerComponent<MovieTextureManager>.Instance.Destory(key);
            }
            Debug.Log("[PDSContentWindowPptMenuController][DestroyNowHlsPlayer] key:" + key);
        }
        #endregion

        #region URL Relative

        /// <summary>
        /// Reading CurrentPage here also raises a page below 1 to 1.
        /// </summary>
        public string GetCurrentPageComments()
        {
            if (pptHlsDetailData != null && pptHlsDetailData.Pages.ContainsKey(this.CurrentPage))
            {
                return pptHlsDetailData.Pages[this.CurrentPage].comments;
            }
            else
            {
                return "";
            }
        }
        #endregion

        #region Override of super

        /// <summary>
        /// Reports a big-screen stop to telemetry after the base uncast, on every call, including
        /// those made by OnClose.
        /// </summary>
        public override void UnCastToScreen(
            int inScreenIndex = 0,
            VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb = null,
            CallbackDefs.StringDelegate inErrCb = null,
            bool inImmediately = false,
            bool inNeedToMoveToHmd = true
        )
        {
            base.UnCastToScreen(inScreenIndex, inCb, inErrCb, inImmediately, inNeedToMoveToHmd);

            EventBus.TriggerEvent<TelemetryStopSharingContentEvent>(
                new TelemetryStopSharingContentEvent(
                    TelemetryContentCategory.File,
                    FileType.PowerPoint,
                    TelemetrySharingTarget.BigScreen
                )
            );
        }

        /// <summary>
        /// The telemetry start is raised before the base cast and whatever that cast returns.
        /// </summary>
        public override bool CastToScreen(
            int inScreenIndex = 0,
            VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb = null,
            CallbackDefs.StringDelegate inErrCb = null
        )
        {
            Debug.Log("[PDSContentWindowPptMenuController][CastToScreen]");
            EventBus.TriggerEvent<TelemetryStartSharingContentEvent>(
                new TelemetryStartSharingContentEvent(
                    TelemetryContentCategory.File,
                    FileType.PowerPoint,
                    TelemetrySharingTarget.BigScreen
                )
            );

            return base.CastToScreen(inScreenIndex, inCb, inErrCb);
        }

        #endregion
    }
}
