/*
 * Runs a movie window. It asks the web service for the file's HLS stream data and plays it on a
 * player that a shared texture manager keeps under a per-user key. When published, it writes the
 * play state, a start time stamp, the position and the volume into the window's published data so
 * other clients can follow. Viewers get that data through SetupPublishedContentWindowData and seek
 * from the time elapsed since the start stamp. Subregion, mute and private talk set the volume. A
 * shared 360 sphere takes over the controls in 360 mode. Closing uncasts and unpublishes, then
 * waits before raising the close event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonComponent;
using HTCMoviePlayer;
using SmartLocalization;
using UnityEngine;
using VRMeeting.Dialog;
using VRMeeting.Data;
using VRMeeting.Events;
using VRMeeting.Events.UI;
using VRMeeting.Events.Movie;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.RoomSubregion;
using VRMeeting.Events.PDS.UI;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Multiplayer;
using VRMeeting.PrivateTalk;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Telemetry;


namespace VRMeeting.PDS.UI.ContentWindow
{
    public class PDSContentWindowMovMenuController : PDSContentWindowBaseController
    {
        /// <summary>
        /// When set, every stream this window loads or receives is treated as 360 video, both for
        /// the status bar and for published data.
        /// </summary>
        public static bool Force360Video = false;

        [SerializeField]
        private PDSContentWindowMovMenuView movMenuView;

        private PDSStatusBarForMovWindowController statusBarMovCtrl;
        private PDSStatusBarForMovWindowView statusBarMovCtrlView;
        private PDSMovDataPackage dataPackage;
        
        private MovieHlsData movieHlsData;
        private MovieHlsData movieHlsHDData;
        /// <summary>
        /// Static, so it is shared by every movie window; each new player key takes a fresh value,
        /// which keeps keys of one user's windows apart.
        /// </summary>
        private static int idx = 0;
        private int nowMovieTextureIdx = 0;
        private string movieWindowName = "MovieWindow";
        /// <summary>
        /// Empty means this window has no player yet. GetNowMovieTextureKey fills it, and
        /// DestroyNowHlsPlayer empties it once the player is gone.
        /// </summary>
        private string nowHlsPlayerKey = string.Empty;
        private TimeSpan duration;
        private TimeSpan currentTime;
        

        private bool isMute = false;
        private bool isPlay = false;
        /// <summary>
        /// nowVolume is the value that gets published and restored. muteBeforeVolume is what
        /// unmuting goes back to.
        /// </summary>
        private int nowVolume = 75;
        private int muteBeforeVolume = 75;
        private int goInstanceId;
        private bool isSelfPublished = false;
        /// <summary>
        /// The last play or pause state received from published data. Viewers reapply it after
        /// heavy buffering or after the application resumes.
        /// </summary>
        private string lastPlayPauseStatus = "";
        private bool isPlayTimeBarPressDown = false;
        private float nowPlayTime = 0f;
        private bool isPrivateTalkStart = false;//Temporary solution for private talk lower audio
        /// <summary>
        /// Counts buffering starts without an end in between. Play, seek, pause and a buffering end
        /// all reset it, so only a long stall triggers a restart.
        /// </summary>
        private int bufferingCount = 0;
        private bool is360Mode = false;
        private bool isPanelInitTo360Mode = false;
        /// <summary>
        /// Set by a player error; every user control then returns early. Nothing in this class sets
        /// it back.
        /// </summary>
        private bool isErrorOccur = false;
        /// <summary>
        /// True only when this client opened the window through Open. Player errors are shown only
        /// then, not on windows built from published data.
        /// </summary>
        private bool isSelfOpened = false;
        private bool isClosed = false;
        /// <summary>
        /// Keeps ClientChangeMovieStatus from subscribing the same handlers again on every data
        /// update.
        /// </summary>
        private bool isRegisterEvents = false;
        /// <summary>
        /// The wait started by CloseImp; it is kept so that a second close restarts the wait
        /// instead of running two.
        /// </summary>
        private Coroutine waitUnCastingUnPublishingThenCloseCoroutine = null;
        //show 360 play mode dialog
        private string Sharing360VideoMsgBoxTitleLocalizationKey = "STRING_MessageMenu_Title_360VideoSharing";
        private string Sharing360VideoMsgBoxInfoLocalizationKey = "STRING_MessageMenu_Message_360VideoSharing";
        private string Sharing360VideoMsgBoxNotifyReJoinInfoLocalizationKey = "STRING_MessageMenu_Message_360VideoSharing_Rejoin";
        private string videoLoadFailTitleKey = "STRING_360video_Title_LoadFail";
        private string videoLoadFailMsgKey = "STRING_360video_Message_LoadFail";
        private string videoDecodeFailTitleKey = "STRING_360video_Title_DecodeFailed";
        private string videoDecodeFailMsgKey = "STRING_360video_Message_DecodeFailed";
        public bool IsPlay
        {
            get
            {
                return isPlay;
            }
        }

        /// <summary>
        /// Get whether this movie is 360 video
        /// </summary>
        public bool Is360Video
        {
            get
            {
                // Before the first reply there is no stream data, and the video counts as not 360.
                if (movieHlsData == null)
                {
                    return false;
                }
                return movieHlsData.is360Video;
            }
        }

        public override void Close()
        {
            Debug.Log("[PDSContentWindowMovMenuController::Close]");

            base.Close();

            // Close only marks the window; CloseImp does the teardown. Once marked, leaving 360
            // mode no longer pauses, syncs or changes the volume.
            isClosed = true;
        }

        public void CloseImp()
        {
            // Uncast if casting
            if (isCastingToBigScreens != null)
            {
                // Each flagged screen is uncast immediately without moving the window back, since
                // it is about to close.
                for (int i=0; i<isCastingToBigScreens.Length; i++)
                {
                    if (isCastingToBigScreens[i])
                    {
                        UnCastToScreen(i, null, null, true, false);
                    }
                }
            }
            
            // Unpublish if published
            if (IsPublished)
            {
                // Immediate unpublish skips the pause at the current position that the owner would
                // otherwise do.
                UnPublishWindow(true);
            }

            Debug.Log("[PDSContentWindowMovMenuController::CloseImp]");
            EventBus.StopListeningEvent<Enter360VideoEvent>(OnEnter360Video);
            EventBus.StopListeningEvent<MovieTextureDestoryedEvent>(OnMovieTextureDestroyed);
            EventBus.StopListeningEvent<EnterSubregionEvent>(OnLocalPlayerEnterSubregion);
            EventBus.StopListeningEvent<PrivateTalkStartEvent>(OnPrivateTalkStart);
            EventBus.StopListeningEvent<PrivateTalkStopEvent>(OnPrivateTalkStop);
            EventBus.StopListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StopListeningEvent<PDSStackUiDeviceApplicationPauseEvent>(OnSelfPDSContentWindowApplicationPause);

            // The player is released now, while the uncast and unpublish replies are still on the
            // way.
            DestroyNowHlsPlayer();

            // Wait for unpublish and uncast complete
            if (waitUnCastingUnPublishingThenCloseCoroutine != null)
            {
                // A second CloseImp stops the first wait and starts a new one.
                StopCoroutine(waitUnCastingUnPublishingThenCloseCoroutine);
                waitUnCastingUnPublishingThenCloseCoroutine = null;
            }
            waitUnCastingUnPublishingThenCloseCoroutine = StartCoroutine(WaitUnCastingUnPublishingThenClose());
        }

        private IEnumerator WaitUnCastingUnPublishingThenClose()
        {
            Debug.Log("[PDSContentWindowMovMenuController][WaitUnCastingUnPublishingThenClose]");

            float tempTimer = 0f;
            // Polls every frame until no uncast or unpublish is pending, but gives up after 5
            // seconds so a reply that never comes can't keep the window open. Unscaled time keeps
            // the limit working even when the time scale is zero.
            while (tempTimer < 5f && (IsUncasting || IsUnPublishing))
            {
                tempTimer += Time.unscaledDeltaTime;
                yield return null;
            }
            // Wait one frame for uncast or unpublished callback
            yield return null;

            EventBus.TriggerEvent(new PDSCloseMovWindowEvent(Hand.RIGHT, gameObject, null));
        }

        protected override void OnDestroy()
        {
            Debug.Log("[PDSContentWindowMovMenuController::OnDestroy]");

            base.OnDestroy();

            // The shared sphere is torn down only if this window set it up.
            if (isPanelInitTo360Mode)
            {
                UnInit360VideoMode();
            }

            // Handlers are removed here as well as in CloseImp, so a window destroyed without
            // closing leaves no subscriptions.
            DestroyNowHlsPlayer();

            EventBus.StopListeningEvent<Enter360VideoEvent>(OnEnter360Video);
            EventBus.StopListeningEvent<MovieTextureDestoryedEvent>(OnMovieTextureDestroyed);
            EventBus.StopListeningEvent<EnterSubregionEvent>(OnLocalPlayerEnterSubregion);
            EventBus.StopListeningEvent<PrivateTalkStartEvent>(OnPrivateTalkStart);
            EventBus.StopListeningEvent<PrivateTalkStopEvent>(OnPrivateTalkStop);
            EventBus.StopListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StopListeningEvent<PDSStackUiDeviceApplicationPauseEvent>(OnSelfPDSContentWindowApplicationPause);
        }

        public override void Open(object inInfo)
        {
            base.Open(inInfo);

            // Show loading cast icon and blocker
            uiView.SetBlockerActive(true);

            isSelfOpened = true;
            // inInfo must be a PDSMovDataPackage: the next line reads it straight away.
            this.dataPackage = inInfo as PDSMovDataPackage;
            Debug.Log("[PDSContentWindowMovMenuController][Open] isOpenWith360Mode : " + dataPackage.isOpenWith360Mode.ToString());
            // Both casts need the status bar to be the movie kind, and they throw otherwise.
            statusBarMovCtrl = (PDSStatusBarForMovWindowController)statusBar;
            statusBarMovCtrlView = (PDSStatusBarForMovWindowView)statusBar.StatusBarView;

            // Advances the shared counter for this window. GetNowMovieTextureKey advances it again
            // when it builds the key, so the key holds the later value.
            idx++;
            nowMovieTextureIdx = idx;

            // The reply arrives later through OnMovieHlsComplete. A failed request hands null to
            // this callback, which leaves the window without stream data and without playback.
            GetMovieFileHlsData(dataPackage.fileData.name, dataPackage.fileData.underFolder,(MovieHlsData data) => {
                if (data == null)
                {
                    return;
                }
                // Playback starts as soon as the data is stored. Force360Video below only changes
                // the flag, not the stream being played.
                movieHlsData = data;
                movMenuView.SetDuration(movieHlsData.totalVideoDuration);
                statusBarMovCtrlView.SetTitleText(data.filename);
                PlayOnMovieTexture();

                movMenuView.SetAudioVolume(nowVolume);

                if (Force360Video)
                {
                    data.is360Video = true;
                }
                statusBarMovCtrlView.SetVideoIs360(data.is360Video);

                // Get 360 hd file
                int dotIndx = dataPackage.fileData.name.LastIndexOf(".");
                if (dotIndx != -1)
                {
                    string fileName360Hd = dataPackage.fileData.name.Insert(dotIndx, "_HD");
                    // This second request reuses the single pending-callback slot. It is made
                    // inside the first callback, after that data was taken, so replacing the slot
                    // loses nothing.
                    Get360HDMovieData(fileName360Hd, dataPackage.fileData.underFolder);
                }

                // Opening straight into 360 mode needs both the package flag and a stream marked
                // as 360.
                if (data.is360Video && dataPackage.isOpenWith360Mode)
                {
                    Debug.Log("[PDSContentWindowMovMenuController::Open] open with 360 mode");
                    On360ModeClick();
                }
            });

            // The remaining subscriptions are made once per Open and removed in CloseImp and
            // OnDestroy.
            EventBus.StartListeningEvent<MovieTextureDestoryedEvent>(OnMovieTextureDestroyed);
            goInstanceId = this.gameObject.GetInstanceID();

            // You may miss Enter360VideoEvent when s.o. has opened 360video. 
            EventBus.StartListeningEvent<Enter360VideoEvent>(OnEnter360Video);

            // check player in which region
            EventBus.StartListeningEvent<EnterSubregionEvent>(OnLocalPlayerEnterSubregion);

            // if start private talk, need to decrease the volume
            EventBus.StartListeningEvent<PrivateTalkStartEvent>(OnPrivateTalkStart);
            // Both private-talk events lead to SetVolumeByCheckRegion, which lowers the volume
            // while a talk is running.
            EventBus.StartListeningEvent<PrivateTalkStopEvent>(OnPrivateTalkStop);

            // new players joined in --> because in this version switching to other scenes are not supported, so we need to
            // update the data of other-region-seen PDSContentWindow~
            EventBus.StartListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);

            EventBus.StartListeningEvent<PDSStackUiDeviceApplicationPauseEvent>(OnSelfPDSContentWindowApplicationPause);

        }

        private void OnPlayerJoinedRoom(PlayerJoinedRoomEvent theEvent)
        {
        }

        private void OnLocalPlayerEnterSubregion(EnterSubregionEvent theEvent)
        {
            Debug.Log("[PDSContentWindowMovMenuController][OnLocalPlayerEnterSubregion] Local user entered region: " + theEvent.regionId + ", mov:" + movieHlsData.filename);
            // Entering another subregion recomputes the volume: it is silent outside the window's
            // subregion and at normal volume inside.
            SetVolumeByCheckRegion();
        }

        private void OnPrivateTalkStart(PrivateTalkStartEvent theEvent)
        {
            Debug.Log("[PDSContentWindowMovMenuController][OnPrivateTalkStart]");

            isPrivateTalkStart = true;
            SetVolumeByCheckRegion();
        }

        private void OnPrivateTalkStop(PrivateTalkStopEvent theEvent)
        {
            Debug.Log("[PDSContentWindowMovMenuController][OnPrivateTalkStop]");

            isPrivateTalkStart = false;
            SetVolumeByCheckRegion();
        }

        private void OnMovieTextureCanBeReplacedChanged(MovieTextureCanBeReplacedChangedEvent theEvent)
        {
            Debug.LogFormat("[PDSContentWindowMovMenuController::OnMovieTextureCanBeReplacedChanged] IsExceedShareVideo: {0}", MovieTextureManager.Instance.IsExceedShareVideo());
            statusBarMovCtrlView.SetPublishBtnEnable(!MovieTextureManager.Instance.IsExceedShareVideo());
        }

        private void OnMovieTextureDestroyed(MovieTextureDestoryedEvent theEvent)
        {
            // The manager raises this for every player, and only the one under this window's key
            // matters.
            if (theEvent.key != nowHlsPlayerKey)
            {
                return;
            }
            Debug.Log("[PDSContentWindowMovMenuController::OnMovieTextureDestroyed]");

            if (theEvent.movieTexture != null)
            {
                theEvent.movieTexture.RemoveVideoTexture(movMenuView.MoviePlane);
            }
            
            // The plane turns black and shows the stopped state. The key is kept, so the next
            // GetHlsPlayer creates a new player under the same key.
            movMenuView.SetBlackTextureToMovieObj();
            movMenuView.ShowVideoStopped(true);
        }

        private void OnEnter360Video(Enter360VideoEvent theEvent)
        {
            Debug.Log(string.Format("[PDSContentWindowMovMenuController::OnEnter360Video] IsPublished:{0} isPlay:{1}", IsPublished, isPlay));
            // A private window that is playing is paused when a 360 video is entered; a published
            // one keeps playing for its viewers.
            if (!IsPublished && isPlay)
            {
                // Since the video is playing, the toggle pauses it and returns false.
                isPlay = PlayPauseChange();
            }
        }
        
        private delegate void OnGetHlsData(MovieHlsData movHlsData);
        private void Get360HDMovieData(string hdFileName, string folder)
        {
            Debug.Log(string.Format("[PDSContentWindowMovMenuController::Get360HDMovieData] ${0}, {1}", hdFileName, folder));

            GetMovieFileHlsData(hdFileName, folder, (MovieHlsData data) => {
                Debug.Log("[PDSContentWindowMovMenuController::Get360HDMovieData]");

                if (data == null)
                {
                    Debug.LogWarning("[PDSContentWindowMovMenuController::Get360HDMovieData] not find hd movie data");
                }

                // Stored even when null, so a lookup that finds no HD file clears earlier HD data
                // and no hdData is published.
                movieHlsHDData = data;
            });
        }

        /// <summary>
        /// There is only one callback slot: a second request before the first reply overwrites it,
        /// and both replies then go to the latest callback.
        /// </summary>
        OnGetHlsData nowGetHlsDataCallback;
        private void GetMovieFileHlsData(string inFilename, string inUnderFolder, OnGetHlsData callback)
        {
            Debug.Log("[PDSContentWindowMovMenuController::OpenMovieFileHls]");

            FileNameTokenUid fileNameTokenUid = new FileNameTokenUid();
            fileNameTokenUid.filepath = inFilename;
            fileNameTokenUid.underFolder = inUnderFolder;
            fileNameTokenUid.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            // With no own user, a fixed uid is sent so the request still goes out.
            if (VRMeetingDataManager.instance.UsersData.Me != null)
            {
                fileNameTokenUid.Uid = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            }
            else
            {
                Debug.LogError("Unable to get user ID");
                fileNameTokenUid.Uid = "1";
            }
            fileNameTokenUid.PageIndex = 1;

            // The callback is stored before the request is sent, so a reply that comes back at
            // once still finds it.
            nowGetHlsDataCallback = callback;
            VrMeetingWebServiceHelper vrMeetingWebServiceHelper = new VrMeetingWebServiceHelper();
            vrMeetingWebServiceHelper.OpenHlsMovieFileRequest(fileNameTokenUid, OnMovieHlsComplete, OnOpenMovieHlsError);
        }

        private void OnMovieHlsComplete(string inStr)
        {
            Debug.Log("[PDSContentWindowMovMenuController][OnMovieHlsComplete] " + inStr);

            // When parsing gives null, a file error is raised and the pending callback is never
            // called, so Open's callback doesn't run either.
            MovieHlsData tempData = JsonUtility.FromJson<MovieHlsData>(inStr);
            if (tempData == null)
            {
                Debug.LogError("Open HLS movie return invalid data : " + inStr);
                EventBus.TriggerEvent(new FileRequestErrorEvent(""));
                return;
            }

            if (nowGetHlsDataCallback != null)
            {
                nowGetHlsDataCallback(tempData);
            }
        }

        private void OnOpenMovieHlsError(string inStr)
        {
            Debug.LogError("[PDSContentWindowMovMenuController::OnOpenMovieHlsError: " + inStr);
            // A request error both raises the file error event and hands null to the callback.
            // Open's callback treats that as nothing to do.
            EventBus.TriggerEvent(new FileRequestErrorEvent(""));
            if (nowGetHlsDataCallback != null)
            {
                nowGetHlsDataCallback(null);
            }
        }

        //---------------------------------- start of player ui operation
        public void OnPlayPauseBtnClicked()
        {
            if (isErrorOccur)
            {
                Debug.LogError("[PDSContentWindowMovMenuController::OnPlayPauseBtnClicked isErrorOccur return");
                return;
            }

            // The toggle is done locally first. The new state is published only by the client that
            // published the window or by a co-owner, so other viewers' clicks stay local.
            isPlay = PlayPauseChange();
            bool isCowPublished = false;
            if (myPublishedContentWindowData != null)
            {
                isCowPublished = myPublishedContentWindowData.HasCoOwnerId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
            }
            if (IsPublished && (isSelfPublished || isCowPublished))
            {
                SyncPublishedData(isPlay, nowVolume);
            }
        }

        private bool PlayPauseChange(bool isImmediately = false)
        {
            // Each toggle restarts the buffering count, so buffering from before the toggle
            // doesn't count toward a restart.
            bufferingCount = 0;
            bool didPlay = true;

            // The position and start stamp are taken before the state changes, so a pause
            // publishes where the video actually stopped.
            UpdateCurrentPlayTime();

            MovieTexture nowTexture = GetHlsPlayer();
            // With no player, the result is true and the caller marks the window as playing.
            if (nowTexture == null)
            {
                Debug.Log("[PDSContentWindowMovMenuController::OnPlayPauseBtnClicked: movieTexture is null, cannot create a movietexutre");
                return didPlay;
            }

            MovieTexture.State targetTextureState = nowTexture.GetState();
            // The player state sets the toggle: Prepared plays, Pause resumes, Start pauses, and
            // Ended or UninitSource reloads the stream. Any other state is logged and gives true.
            switch (targetTextureState)
            {
                case MovieTexture.State.Prepared:
                    nowTexture.Play();
                    didPlay = true;
                    break;
                case MovieTexture.State.Pause:
                    nowTexture.Resume();
                    didPlay = true;
                    break;
                case MovieTexture.State.Start:
                    nowTexture.Pause();
                    didPlay = false;
                    break;
                case MovieTexture.State.Ended:
                case MovieTexture.State.UninitSource:
                    PlayOnMovieTexture();
                    didPlay = true;
                    break;
                default:
                    Debug.LogError("OnPlayPauseBtnClicked other state:" + nowTexture.GetState().ToString());
                    break;
            }

            // In most cases SetVolumeByCheckRegion have done, we still do some adjust for player has some error--the state can't be changed
            SetVolumeByCheckRegion();
            return didPlay;
        }

        public void PlayOnMovieTexture()
        {
            bufferingCount = 0;
            Debug.Log("[PDSContentWindowMovMenuController][Enter][PlayOnMovieTexture] HLS URL : " + movieHlsData.GetHlsFullUrl() + ", duration : " + movieHlsData.totalVideoDuration);
            // Reuses this window's player, or creates one under its key.
            MovieTexture movieTexture = GetHlsPlayer();
            if (movieTexture == null)
            {
                Debug.LogError("[PDSContentWindowMovMenuController][Enter][PlayOnMovieTexture] cannot get a hls player return");
                return;
            }
            movieTexture.SetTextureToVideoTexture(movMenuView.MoviePlane);
            // Earlier error handlers are cleared before adding, so reloading doesn't stack calls
            // to OnMediaPlayerError.
            movieTexture.RemoveAllErrorEvent();
            movieTexture.AddErrorEvent(OnMediaPlayerError);

            movieTexture.SetVideoUrl(movieHlsData.GetHlsFullUrl(), true, movieHlsData.assetInfoId);
            // After the URL is set, a paused player resumes and any other starts playing.
            if (movieTexture.GetState() == MovieTexture.State.Pause)
            {
                movieTexture.Resume();
            }
            else
            {
                movieTexture.Play();
            }
            // The window counts as playing as soon as play is requested; Update clears this when
            // the player reports Ended.
            isPlay = true;
            movMenuView.ShowVideoStopped(false);

            Debug.Log("[PDSContentWindowMovMenuController][Leave][ShareMovieHls]");
        }

        private void SeekToCurrectTime(MovieTexture nowTexture)
        {
            bufferingCount = 0;
            // The value comes back in seconds, and the player seeks in milliseconds, hence the
            // factor 1000. A negative value means past the end, so no seek is made.
            float tempSeekTo =  GetNowPlayDurationByHlsData();
            if (tempSeekTo >= 0)
            {
                Debug.LogFormat("[PDSContentWindowMovMenuController][SeekToCurrectTime] {0}", tempSeekTo * 1000);
                nowTexture.Seek(tempSeekTo * 1000);
            }
        }

        /// <summary>
        /// Get shared moive pass duration sec
        /// </summary>
        /// <returns>Pass duration sec</returns>
        private float GetNowPlayDurationByHlsData()
        {
            // Example: start stamp 100,000 ms and now 190,000 ms give 90 s. For a 60 s video that
            // is past the end and gives -1; a value of 1.5 s gives 0, so a start within 2 seconds
            // plays from the beginning. While the duration is still 0 (before the first frame sets
            // it), any elapsed time gives -1.
            long nowUnitTimStamp = System.DateTimeOffset.Now.ToUnixTimeMilliseconds();
            float tempSeekTo = (float)(nowUnitTimStamp - movieHlsData.movieStartTime) / 1000f;
            Debug.Log("[PDSContentWindowMovMenuController][GetNowPlayDurationByHlsData] nowUnitTimeStamp:" + nowUnitTimStamp + ", movie statrtTime:" + movieHlsData.movieStartTime + ", temapSeekTo:" + tempSeekTo);
            if (tempSeekTo >= movieHlsData.totalVideoDuration)
            {
                tempSeekTo = -1f;
            }
            if (tempSeekTo < 2f && tempSeekTo != -1f)
            {
                tempSeekTo = 0f;
            }
            Debug.Log("[PDSContentWindowMovMenuController][GetNowPlayDurationByHlsData] tempSeekTo : " + tempSeekTo + " secs");
            return tempSeekTo;
        }

        private MovieTexture GetHlsPlayer(bool isCanbeReplaced = true)
        {
            string tempKey = GetNowMovieTextureKey();
            if (nowHlsPlayerKey != tempKey)
            {
                DestroyNowHlsPlayer();
            }

            MovieTexture tempTexture = MovieTextureManager.Instance.Get(tempKey);
            // Only a new player gets the buffering and first-frame handlers, so they are never
            // attached twice. isCanbeReplaced goes to the manager, and PublishWindow asks with
            // false and treats null as no free player.
            if (tempTexture == null)
            {
                tempTexture = MovieTextureManager.Instance.Create(tempKey, HTCMoviePlayer.IMediaPlayer.StreamProtocol.LocalAndHLS, isCanbeReplaced);
                tempTexture.OnBufferingChanged += OnBufferingChanged;
                tempTexture.addRenderFirstFrameEvent(OnFirstFrame);
            }
            return tempTexture;
        }

        //Use this function only when play
        private MovieTexture GetNowHlsPlayer()
        {
            // Looks the player up without creating one. It returns null when this window has none,
            // so Update and volume changes never make a player.
            string tempKey = nowHlsPlayerKey;
            return MovieTextureManager.Instance.Get(tempKey);
        }

        /// <summary>
        /// Get the key of nowHlsPlayerKey of this class
        /// </summary>
        /// <returns></returns>
        private string GetNowMovieTextureKey()
        {
            // The key is built once and kept until the player is destroyed: own user id, then the
            // window name, then the counter value. User "42" with counter 3 gives
            // "42MovieWindow3".
            if (!string.IsNullOrEmpty(nowHlsPlayerKey))
            {
                return nowHlsPlayerKey;
            }

            idx++;
            nowMovieTextureIdx = idx;
            nowHlsPlayerKey =  VRMeetingDataManager.instance.UsersData.Me.Profile.Id + movieWindowName + nowMovieTextureIdx;
            return nowHlsPlayerKey;
        }

        private void DestroyNowHlsPlayer()
        {
            MovieTexture tempTexture = MovieTextureManager.Instance.Get(nowHlsPlayerKey);
            if (tempTexture != null)
            {
                // Handlers are detached before destroying, so the old player can't call back into
                // this window.
                tempTexture.OnBufferingChanged = null;
                tempTexture.RemoveAllErrorEvent();
                tempTexture.removeRenderFirstFrameEvent(OnFirstFrame);

                MovieTextureManager.Instance.Destory(nowHlsPlayerKey);

                // The key is cleared only when a player existed; the next request then builds a
                // key with a new counter value.
                nowHlsPlayerKey = string.Empty;
            }
        }

        //---------------------------------- end of player ui operation
        //---------------------------------- start of 360mode

        public void On360ModeClick()
        {
            Debug.Log("[PDSContentWindowMovMenuController][On360ModeClick]");

            if (isErrorOccur)
            {
                Debug.LogError("[PDSContentWindowMovMenuController::On360ModeClick isErrorOccur return");
                return;
            }

            // The current player goes to the shared sphere before it shows. The confirm callback
            // decides whether this window really enters 360 mode.
            Init360VideoMode();
            Video360SphereManager.Instance.SetPublishBtnStatus(IsPublished, true);
            Video360SphereManager.Instance.Show((isConfirmed) => {
                Debug.Log(string.Format("[PDSContentWindowMovMenuController][On360ModeClick] isConfirmed:{0}", isConfirmed));
                if (!isConfirmed)
                {
                    return;
                }

                is360Mode = true;
                Debug.Log("[PDSContentWindowMovMenuController][On360ModeClick] isConfirmed true, update volume and sync data");
                // In 360 mode the window counts as being in the user's subregion, so it plays at
                // its own volume, or 0 when muted.
                UpdateVolumeByRegion(true);
                Video360SphereManager.Instance.SetPlayMode(Control360PanelController.PlayMode.Normal);
                // Only the client that published it syncs the mode change, while co-owners may
                // also sync play and pause.
                if (IsPublished && isSelfPublished)
                {
                    SyncPublishedData(isPlay, nowVolume);
                }
            });
        }

        public void On360ModeExit()
        {
            Debug.Log("[PDSContentWindowMovMenuController][On360ModeExit]");
            is360Mode = false;

            // Only the publisher releases the sphere's player and control bar here.
            if (isSelfPublished)
            {
                Video360SphereManager.Instance.UnInitMediaPlayerAndControlBar();
            }
        }

        private void Init360VideoMode(bool isPublished = false)
        {
            // Only an existing player is used. Without one nothing is set up and
            // isPanelInitTo360Mode stays false, so OnDestroy doesn't tear the sphere down.
            MovieTexture nowTexture = MovieTextureManager.Instance.Get(nowHlsPlayerKey);
            if (nowTexture == null)
            {
                Debug.LogError("[PDSContentWindowMovMenuController][Init360VideoMode] nowTexture is null");
                return;
            }
            if (Video360SphereManager.Instance == null)
            {
                Debug.LogError("[PDSContentWindowMovMenuController][Init360VideoMode] Video360Sphere.Instance is null");
                return;
            }

            isPanelInitTo360Mode = true;
            Video360SphereManager.Instance.HideErrorMsg();
            Video360SphereManager.Instance.SetAVProMediaPlayer(nowTexture.GetComponent<RenderHeads.Media.AVProVideo.MediaPlayer>(),isPublished);
            // The control bar starts from this window's title, player, duration, volume and mute
            // state.
            Video360SphereManager.Instance.Init360ControlBar(statusBarMovCtrl, movieHlsData.filename, nowTexture, movieHlsData.totalVideoDuration, nowVolume, isMute, isPublished);
        }

        private void UnInit360VideoMode()
        {
            isPanelInitTo360Mode = false;
            // A published window also clears the sphere's published-show flag before hiding it.
            if (IsPublished)
            {
                Video360SphereManager.Instance.SetIsPublishShow(false);
            }

            Video360SphereManager.Instance.Hide();
            Video360SphereManager.Instance.UnInitMediaPlayerAndControlBar();
        }

        /// <summary>
        /// Change volume according to player's region status for 360mode
        /// </summary>
        public void CheckVolumeAndSyncDataWhenExit360Mode()
        {
            // Leaving 360 mode pauses the publisher, publishes that paused state so viewers stop
            // too, and always gives back the subregion and private-talk volume.
            Debug.Log($"[PDSContentWindowMovMenuController][CheckVolumeAndSyncDataWhenExit360Mode] isClosed:{isClosed}");

            // Check volume if not close
            if (isClosed)
            {
                Debug.Log($"[PDSContentWindowMovMenuController][CheckVolumeAndSyncDataWhenExit360Mode] isClosed true, don't need to update to server");
                return;
            }

            // Update to server
            if (IsPublished && isSelfPublished)
            {
                // Pause and sync
                if (isPlay)
                {
                    // Toggling while playing pauses and returns false, so isPlay ends up false.
                    isPlay = PlayPauseChange();
                }
                Debug.Log($"[PDSContentWindowMovMenuController][CheckVolumeAndSyncDataWhenExit360Mode] isPlay:{isPlay}");
                SyncPublishedData(isPlay, nowVolume);
            }

            // Volume need to change to no zero
            SetVolumeByCheckRegion();
        }
        
        //---------------------------------- end of 360mode

        //---------------------------------- start of Multiplayer
        public bool GetIsPlayTimeBarPressDown()
        {
            return isPlayTimeBarPressDown;
        }

        /// <summary>
        /// Trigger in PDSContentWindowMovMenuView, PUBLISH button
        /// </summary>
        public void PublishWindow()
        {
            // Publishing needs a player that another window can't take. A null answer or a refused
            // reservation both mean the manager has no free one.
            if (isErrorOccur)
            {
                Debug.LogError("[PDSContentWindowMovMenuController::PublishWindow isErrorOccur return");
                return;
            }

            if (GetHlsPlayer(isCanbeReplaced: false)== null)
            {
                ShowLimitedVideoDialog();
                return;
            }

            //Set state to MovieTexture
            if (!MovieTextureManager.Instance.SetCanBeReplaced(GetNowMovieTextureKey(), false))
            {
                ShowLimitedVideoDialog();
                return;
            }
            
            // Update current time
            UpdateCurrentPlayTime();

            // The start stamp and position were just refreshed, so viewers compute the right seek
            // from this data.
            Debug.Log("[PDSContentWindowMovMenuController][PublishWindow] MovieHlsData: " + movieHlsData?.ToString());

            PDSContentWindowMovExtraData extra = new PDSContentWindowMovExtraData();
            extra.idx = nowMovieTextureIdx;
            // Always published as paused. On success UpdateUIAndSendMessageWhenPublished pauses
            // locally at the same position to match.
            extra.state = "pause";
            extra.volume = nowVolume;
            // The 360 state comes from the shared sphere being shown, not from is360Mode.
            extra.is360VideoMode = Video360SphereManager.Instance.IsShow;
            extra.playModeOf360 = (int)Video360SphereManager.Instance.GetPlayMode();
            if (movieHlsHDData != null)
            {
                extra.hdData = movieHlsHDData;
            }

            // Passing true makes this client the owner if the published data is new; existing data
            // keeps its owner.
            UpdatePublishedContentWindowData(JsonUtility.ToJson(movieHlsData), JsonUtility.ToJson(extra), true);

            statusBarMovCtrl.UpdateDataToServer(delegate ()
            {              
                // The published flags are set only in the success callback, and the blocker set
                // below stays up until a callback runs.
                IsPublished = true;
                isSelfPublished = true;

                UpdateUIAndSendMessageWhenPublished();
        
                if (myPublishedContentWindowData != null)
                {
                    EventBus.TriggerEvent(new PDSPublishSelfWindowEvent(myPublishedContentWindowData.guid));
                }

                // Because we allow co-owner also can change count of cw, so there's no need to check if I'm owner
                EventBus.TriggerEvent(new PDSContentWindowNumChangedEvent(goInstanceId));

                // A window that was already cast when it got published stays in screen mode.
                List<int> mainScreenIndice = GetCastingToBigScreenIndice();
                Debug.Log("[PDSContentWindowMovMenuController][PublishWindow] GetCastingToBigScreenIndice count : " + mainScreenIndice.Count);
                if(mainScreenIndice.Count>0)
                    statusBar.SetToCastToBigScreenMode();

                //Show laser pen collider
                SetLaserPenColliderActive(true);
            },
            delegate(string inErr)
            {
                // On failure the publish button comes back and the cast submenu closes.
                Debug.LogError("[PDSContentWindowMovMenuController][PublishWindow] Error : " + inErr);
                statusBar.StatusBarView.SwitchToPublishBtn();
                statusBar.StatusBarView.OnCloseCastToBigScreenSubMenuClick();
                uiView.SetBlockerActive(false);

                // The loop takes the lowest cast screen index; only that one screen is uncast,
                // without moving the window back.
                bool isAnyCasting = false;
                int tempCastingIndex = -1;
                List<int> allCastIndice = GetCastingToBigScreenIndice();
                for (int i=0; i<allCastIndice.Count; i++)
                {
                    if (IsCastingToBigScreen(allCastIndice[i]))
                    {
                        isAnyCasting = true;
                        tempCastingIndex = allCastIndice[i];
                        Debug.Log("[PDSContentWindowMovMenuController][PublishWindow] Was casting as big screen, index : " + tempCastingIndex);
                        break;
                    }
                }

                if (isAnyCasting)
                {
                    Debug.Log("[PDSContentWindowMovMenuController][PublishWindow] Try to uncast big screen, index : " + tempCastingIndex);
                    statusBar.StatusBarView.CastToScreenSubMenu.ForceClickUnCastToScreenBtnAndNoMoveBack(tempCastingIndex, true);
                }

            });

            //Block ui
            uiView.SetBlockerActive(true);
        }

        private void ShowLimitedVideoDialog()
        {
            Debug.LogError("[UpdateMovData][PDSContentWindowMovMenuController][ShowLimitedVideoDialog] no available player can be use !!!! no publish");
            VRMeetingDialogManager.instance.OpenDialog(
                "DialogOptionOk",
                VRMeetingDialogManager.DialogPriority.Error,
                VRMeetingDialogManager.DialogType.Confirm,
                "Publish fail",
                "There's no available player can be use for publish!!",
                OnDialogConfirmed);
        }
        
        private void OnDialogConfirmed()
        {
        }
        
        private void UpdateCurrentPlayTime()
        {
            // May create the player, so a position can be taken even before playback.
            MovieTexture nowTexture = GetHlsPlayer();
            if (nowTexture == null)
            {
                return;
            }

            // Example: at position 30,000 ms of a 120,000 ms video and now 1,000,000 ms, the start
            // stamp becomes 970,000 and currentTime 30,000. Within the last 2 seconds the position
            // counts as 0 and the start stamp is now, so viewers start from the top.
            long nowUnitTimStamp = System.DateTimeOffset.Now.ToUnixTimeMilliseconds();
            if (nowTexture.GetCurrentPosition() <= nowTexture.GetDuration() - 2000f)//movie can't at end
            {
                nowTexture.GetCurrentPosition();
                nowUnitTimStamp = nowUnitTimStamp - (long)nowTexture.GetCurrentPosition();
                movieHlsData.currentTime = (long)nowTexture.GetCurrentPosition();
            }
            else
            {
                movieHlsData.currentTime = 0;
            }
            Debug.LogFormat("[PDSContentWindowMovMenuController][UpdateCurrentPlayTime] nowUnitTimstamp: {0}, {1}, {2}", System.DateTimeOffset.Now.ToUnixTimeMilliseconds(), nowTexture.GetCurrentPosition(), nowUnitTimStamp);
            movieHlsData.movieStartTime = nowUnitTimStamp;
        }

        public void UpdatePublishedContentWindowData(string inGenericData, string inExtraData, bool inNeedToAssignOwner)
        {
            // The data object is created on first use with the room token. The owner is set only
            // at creation and only when asked, so a later sync never changes it.
            if (myPublishedContentWindowData == null)
            {
                myPublishedContentWindowData = new PublishedContentWindowData();
                myPublishedContentWindowData.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                if (inNeedToAssignOwner)
                {
                    myPublishedContentWindowData.ownerId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
                    myPublishedContentWindowData.ownerName = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
                }
            }

            // The transform is written on every update, so position, rotation and scale always go
            // out with the playback state.
            RecordTransformAndUpdateToPublishedContentWindowData();
            myPublishedContentWindowData.contentType = "mov";
            myPublishedContentWindowData.genericData = inGenericData;
            myPublishedContentWindowData.extraData = inExtraData;

            Debug.Log("[UpdateMovData][PDSContentWindowMovMenuController][UpdatePublishedContentWindowData] myPublishedContentWindowData.genericData: " + myPublishedContentWindowData.genericData);
        }

        public override void RecordTransformAndUpdateToPublishedContentWindowData()
        {
            Debug.Log(string.Format("[UpdateMovData][PDSContentWindowMovMenuController][RecordTransformAndUpdateToPublishedContentWindowData] scale:{0}", this.transform.localScale.x));
            if (myPublishedContentWindowData == null)
            {
                Debug.LogWarning("[UpdateMovData][PDSContentWindowMovMenuController][RecordTransformAndUpdateToPublishedContentWindowData] myPublishedContentWindowData is null");
                return;
            }


            myPublishedContentWindowData.posX = this.transform.position.x;
            myPublishedContentWindowData.posY = this.transform.position.y;
            myPublishedContentWindowData.posZ = this.transform.position.z;

            myPublishedContentWindowData.rotEulerX = this.transform.rotation.eulerAngles.x;
            myPublishedContentWindowData.rotEulerY = this.transform.rotation.eulerAngles.y;
            myPublishedContentWindowData.rotEulerZ = this.transform.rotation.eulerAngles.z;

            // A local scale under 0.1 on x is replaced by the sphere manager's original panel
            // scale, so published data never carries a size that small.
            if (this.transform.localScale.x >= 0.1f)
            {                
                myPublishedContentWindowData.scaleX = this.transform.localScale.x;
                myPublishedContentWindowData.scaleY = this.transform.localScale.y;
                myPublishedContentWindowData.scaleZ = this.transform.localScale.z;
            }
            else
            {
                Vector3 originPanelscale = Video360SphereManager.Instance.GetOriPanelScale();
                Debug.LogWarning(string.Format("[UpdateMovData][PDSContentWindowMovMenuController][RecordTransformAndUpdateToPublishedContentWindowData] oriPanelSize:{0}", originPanelscale));
                myPublishedContentWindowData.scaleX = originPanelscale.x;
                myPublishedContentWindowData.scaleY = originPanelscale.y;
                myPublishedContentWindowData.scaleZ = originPanelscale.z;
            }          
        }

        private void UpdateUIAndSendMessageWhenPublished()
        {
            // The owner pauses at the recorded position, matching the "pause" state just
            // published.
            PauseAndSeekToCurrentPos();

            Debug.Log("[PDSContentWindowMovMenuController][UpdateUIAndSendMessageWhenPublished] Published a content window, guid : " + myPublishedContentWindowData.guid);
            // Only the guid goes to the other clients; the blocker comes down after it is sent.
            VRMeetingMultiplayerManager.instance.SendPublishNewContentWindowMessage(myPublishedContentWindowData.guid);          
            uiView.SetBlockerActive(false);

            Video360SphereManager.Instance.SetPublishBtnStatus(IsPublished, true);
        }

        private void PauseAndSeekToCurrentPos()
        {
            bufferingCount = 0;
            MovieTexture nowTexture = GetHlsPlayer();

            if (nowTexture == null)
            {
                Debug.LogError("[PDSContentWindowMovMenuController][PauseAndSeekToCurrentPos] nowTexture is null");
                return;
            }

            float pauseTime = GetHlsDataCurrentPos();
            // pauseTime is in milliseconds, or -1 near the start. If the player ends up 100 ms or
            // more away, it is sought and paused again: 29,950 against 30,000 is left as it is,
            // and 29,800 is sought.
            nowTexture.Pause(pauseTime);
            Debug.Log("[PDSContentWindowMovMenuController][PauseAndSeekToCurrentPos] pauseTime:" + pauseTime);
            if (Mathf.Abs(nowTexture.GetCurrentPosition() - pauseTime) >=100f)
            {
                nowTexture.Seek(pauseTime);
                nowTexture.Pause();
            }
            isPlay = false;
        }

        private float GetHlsDataCurrentPos()
        {
            float hlsDataTimeStamp = -1f;
            // A position of 3 ms or less counts as the start and gives -1.
            if (movieHlsData.currentTime <= 3)
            {
                hlsDataTimeStamp = -1f;
            }
            else
            {
                hlsDataTimeStamp = movieHlsData.currentTime;
            }
            return hlsDataTimeStamp;
        }

        public void UnPublishWindow(bool immediately = false)
        {
            Debug.Log("[PDSContentWindowMovMenuController][UnPublishWindow]");
            #region <Telemetry>
            EventBus.TriggerEvent(new TelemetryStopSharingContentEvent(TelemetryContentCategory.File, FileType.Movie, TelemetrySharingTarget.PublicPanel));
            #endregion
            uiView.SetBlockerActive(true);
            SetLaserPenColliderActive(false);
            // The player may be taken by other windows again as soon as unpublishing starts.
            MovieTextureManager.Instance.SetCanBeReplaced(key: GetNowMovieTextureKey(), canBeReplaced: true);

            UpdateCurrentPlayTime();
            
            // The local flags drop before the server replies, and IsUnPublishing covers the
            // pending delete.
            IsPublished = false;
            isSelfPublished = false;
            Video360SphereManager.Instance.SetPublishBtnStatus(IsPublished, true);
            // The sphere controls stay off until the delete request succeeds or fails.
            Video360SphereManager.Instance.DisableControls(true);
            // this content window was published
            if(myPublishedContentWindowData != null)
            {
                Debug.Log("[PDSContentWindowMovMenuController][UnPublishWebView] try to unpublish window guid : " + myPublishedContentWindowData.guid);

                IsUnPublishing = true;

                VrMeetingWebServiceHelper vrMeetingWebServiceHelper = new VrMeetingWebServiceHelper();
                vrMeetingWebServiceHelper.DeleteContentWindowDataRequest(myPublishedContentWindowData, OnDeleteContentWindowDataRequestComplete, OnDeleteContentWindowDataRequestFailed);

                // Only the owner pauses at the current position, and only when the unpublish isn't
                // immediate, as it is when closing.
                if (myPublishedContentWindowData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id && !immediately)
                {
                    PauseAndSeekToCurrentPos();
                }
            }
            else
            {
                Debug.LogError("[PDSContentWindowMovMenuController][UnPublishWebView] this window has no PublishedContentWindowData, cannot unpublish");
                uiView.SetBlockerActive(false);
                Video360SphereManager.Instance.DisableControls(false);
            }
        }

        private void OnDeleteContentWindowDataRequestComplete(string inStr)
        {
            Debug.Log("[PDSContentWindowMovMenuController][OnDeleteContentWindowDataRequestComplete] inStr : " + inStr);

            // The pending flag clears first, so a waiting close can finish on the next frame.
            IsUnPublishing = false;
            uiView.SetBlockerActive(false);
            Video360SphereManager.Instance.DisableControls(false);

            if(VRMeetingMultiplayerManager.instance)
            {
                // The delete message uses the status bar's millisecond time stamp.
                VRMeetingMultiplayerManager.instance.SendDeleteContentWindowMessage(myPublishedContentWindowData.guid, statusBarMovCtrl.GetTimeStampInMiliSec());
            }
            
            // Remove id from local record if it is published before
            if(myPublishedContentWindowData != null)
            {
                EventBus.TriggerEvent(new PDSUnPublishSelfWindowEvent(myPublishedContentWindowData.guid));
            }
            EventBus.TriggerEvent(new PDSContentWindowNumChangedEvent(goInstanceId));

            // Passing null makes this override return right after the base call.
            SetupPublishedContentWindowData(null);
        }

        private void OnDeleteContentWindowDataRequestFailed(string inErr)
        {
            Debug.LogError("[PDSContentWindowMovMenuController][OnDeleteContentWindowDataRequestFailed] inErr : " + inErr);
            IsUnPublishing = false;
            uiView.SetBlockerActive(false);
            Video360SphereManager.Instance.DisableControls(false);
        }
                
        public override void SetupPublishedContentWindowData(PublishedContentWindowData inData)
        {
            Debug.Log("[PDSContentWindowMovMenuController][SetupPublishedContentWindowData]");
            // The base runs first; null data or a destroyed window stops before the transform or
            // player are touched.
            base.SetupPublishedContentWindowData(inData);
            if (inData == null)
            {
                return;
            }

            if (IsDestroyed)
            {
                return;
            }

            // The window takes the published transform before playback is reapplied.
            base.transform.position = new Vector3(inData.posX, inData.posY, inData.posZ);
            base.transform.rotation = Quaternion.Euler(inData.rotEulerX, inData.rotEulerY, inData.rotEulerZ);
            base.transform.localScale = new Vector3(inData.scaleX, inData.scaleY, inData.scaleZ);

            //reset MovieHlsData
            long preMovieStartTime = 0;
            long preDuration = 0;
            // A viewer compares against the last state it received; the publisher compares against
            // its own isPlay.
            bool preIsPlaying = "play" == lastPlayPauseStatus;
            if (isSelfPublished)
            {
                preIsPlaying = isPlay;
            }

            // The old start stamp and position are kept before they are overwritten, for the
            // change checks below.
            if (movieHlsData != null)
            {
                preMovieStartTime = movieHlsData.movieStartTime;
                preDuration = movieHlsData.currentTime;
            }
            // The stream data is replaced whole by the published copy, start stamp and position
            // included.
            movieHlsData = JsonUtility.FromJson<MovieHlsData>(inData.genericData);
            if (Force360Video && movieHlsData != null)
            {
                movieHlsData.is360Video = true;
            }
            PDSContentWindowMovExtraData nowExtra = JsonUtility.FromJson<PDSContentWindowMovExtraData>(inData.extraData);

            Debug.Log("[UpdateMovData][PDSContentWindowMovMenuController][SetupPublishedContentWindowData] movieHlsData: " + movieHlsData?.ToString());

            //Note: This data contains playing information
            if (movieHlsData != null)
            {
                Debug.Log("[PDSContentWindowMovMenuController][SetupPublishedContentWindowData] Found data, try to load and show it");
                Debug.Log("[PDSContentWindowMovMenuController::SetupPublishedContentWindowData] inData.ownerId: " + inData.ownerId + ", myid: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
                Debug.Log(string.Format("[PDSContentWindowMovMenuController::SetupPublishedContentWindowData] is360Mode:{0}, playModeOf360:{1}, preMovieStartTime: {2}, movieStartTime:{3}, preDuration:{4}, currentTime:{5}, preIsPlaying:{6}, state:{7}",
                    nowExtra.is360VideoMode, nowExtra.playModeOf360, preMovieStartTime, movieHlsData.movieStartTime, preDuration, movieHlsData.currentTime, preIsPlaying, nowExtra.state));
                Debug.Log("[PDSContentWindowMovMenuController::SetupPublishedContentWindowData] hdData:" + nowExtra.hdData.filename);

                // Playback is reapplied only if the start stamp, position or play state changed,
                // so an update that only moves the window or changes the volume doesn't make
                // viewers seek.
                bool isStartTimeChanged = (preMovieStartTime != movieHlsData.movieStartTime);
                bool isDurationChanged = (preDuration != movieHlsData.currentTime);
                bool isPlayingChanged = (preIsPlaying != ("play" == nowExtra.state));

                // In non-VR mode on iOS, the HD stream's file and URLs replace the main ones
                // whenever the publisher found an HD file.
                if (!string.IsNullOrEmpty(nowExtra.hdData.filename) && VRSystem.instance.IsNonVRMode && VRSystem.instance.CurrentPlatform == VRSystem.VRPlatform.IOS)
                {
                    movieHlsData.filename = nowExtra.hdData.filename;
                    movieHlsData.hlsFilePath = nowExtra.hdData.hlsFilePath;
                    movieHlsData.mediaServiceURL = nowExtra.hdData.mediaServiceURL;
                    movieHlsData.hlsUrl = nowExtra.hdData.hlsUrl;
                    movieHlsData.assetInfoId = nowExtra.hdData.assetInfoId;
                }

                // The published volume becomes this client's volume; subregion and private talk
                // still decide what is actually played.
                nowVolume = nowExtra.volume;
                Debug.Log(string.Format("[PDSContentWindowMovMenuController::ClientInitialMovie] state:{0}, isStartTimeChanged:{1}, isDurationChanged:{2}, isStatusChanged:{3}", 
                    nowExtra.state, isStartTimeChanged, isDurationChanged, isPlayingChanged));

                if (isStartTimeChanged || isDurationChanged || isPlayingChanged)
                {
                    ClientChangeMovieStatus(nowExtra);
                    movMenuView.SetDuration(movieHlsData.totalVideoDuration);
                }

                movMenuView.SetAudioVolume(nowVolume);
                SetVolumeByCheckRegion();

                // The play mode is stored as an int in the extra data and cast back to the enum.
                Control360PanelController.PlayMode nowPlayMode = (Control360PanelController.PlayMode)nowExtra.playModeOf360;
                ShowHide360VideoOnClient(inData.ownerId, inData.ownerName, nowExtra.is360VideoMode, isStartTimeChanged || isDurationChanged || isPlayingChanged, nowExtra.state, nowPlayMode);
            }
            else
            {
                Debug.LogError("[PDSContentWindowWebPageMenuController][SetupPublishedContentWindowData] SingleFileData not found, close self");
                if (IsPublished)
                {
                    UnPublishWindow(true);
                }
                else
                {
                    MovieTextureManager.Instance.Destory(movieWindowName + nowMovieTextureIdx);
                }
            }
        }

       private void ShowHide360VideoOnClient(string ownerId, string ownerName, bool nowIs360Mode, bool isStatusChanged, string nowState, Control360PanelController.PlayMode nowPlayMode)
        {
            Debug.Log(string.Format("[PDSContentWindowMovMenuController::ShowHide360VideoOnClient] ownerName:{0}, is360Mode:{1}, playMode:{2}", ownerName, nowIs360Mode, nowPlayMode));

            if (Video360SphereManager.Instance == null)
            {
                Debug.Log("[PDSContentWindowMovMenuController::ShowHide360VideoOnClient] Video360Sphere is null return");
                return;
            }
            // A sphere that is showing while this window isn't in 360 mode is hidden before the
            // new mode is applied.
            if (Video360SphereManager.Instance.IsShow && !is360Mode)
            {
                Video360SphereManager.Instance.Hide();
            }

            is360Mode = nowIs360Mode;
            // The owner only gets the 360 volume; the viewer logic below is skipped.
            if (ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id)
            {
                UpdateVolumeByRegion(true);
                return;
            }

            // The earlier published-show flag is read before it is overwritten, so a view that was
            // already flagged doesn't get a second setup and dialog.
            bool preIsPublishShow = Video360SphereManager.Instance.IsPublishShow;
            Video360SphereManager.Instance.SetIsPublishShow(nowIs360Mode);
            Video360SphereManager.Instance.SetOwnerName(ownerName);

            // Only a change between shown and hidden sets up or tears down the sphere.
            if (Video360SphereManager.Instance.IsShow != nowIs360Mode)
            {
                if (nowIs360Mode)
                {
                    if (!preIsPublishShow)//only show one
                    {
                        Init360VideoMode(IsPublished);
                        Video360SphereManager.Instance.SetPublishBtnStatus(IsPublished, false);
                        // A viewer is asked to join through a dialog rather than being switched
                        // into 360 mode.
                        ShowEnter360ModeDialog();
                    }
                }
                else
                {
                    UnInit360VideoMode();
                }
            }

            // When the publisher leaves 360 mode, any of the three related dialogs still open is
            // closed.
            if (!nowIs360Mode)
            {
                VRMeetingDialogManager.instance.CloseDialog("StopPrivateTalkDialogWhenEnter360Mode");
                VRMeetingDialogManager.instance.CloseDialog("Enter360ModeDialog");
                VRMeetingDialogManager.instance.CloseDialog("Enter360ModeCanRejoinDialog");
            }

            // Only a real playback change shows the play or pause notice in the sphere.
            if (Video360SphereManager.Instance.IsShow)
            {
                if (isStatusChanged)
                {
                    Video360SphereManager.Instance.ShowPlayPauseNotify("play" == nowState);
                }
            }

            if (nowPlayMode != Video360SphereManager.Instance.GetPlayMode())
            {
                Video360SphereManager.Instance.SetPlayMode(nowPlayMode);
            }
        }

        private void ClientChangeMovieStatus(PDSContentWindowMovExtraData nowExtra)
        {
            //Only for co-owner. non-co-owner has no statusBarMovCtrl
            statusBarMovCtrl = (PDSStatusBarForMovWindowController)statusBar;
            statusBarMovCtrlView = (PDSStatusBarForMovWindowView)statusBar.StatusBarView;

            Debug.Log("[PDSContentWindowMovMenuController::ClientInitialMovie] " + movieHlsData.ToString());

            statusBarMovCtrlView.SetTitleText(movieHlsData.filename);
            statusBarMovCtrlView.SetVideoIs360(movieHlsData.is360Video);

            // With no free player that can't be replaced, the update stops here and
            // lastPlayPauseStatus keeps its earlier value.
            if (GetHlsPlayer(isCanbeReplaced: false) == null)
            {
                Debug.LogError("[PDSContentWindowMovMenuController::ClientInitialMovie] nowTexture is null");
                // should popup to notice that this windows cannot be opened
                return;
            }
            // Both the stored state and isPlay follow the received state before the player is
            // driven to it.
            lastPlayPauseStatus = nowExtra.state;
            isPlay = "play" == lastPlayPauseStatus;
            SetVideoStatusAndPos(nowExtra.state);

            // Viewers never run Open, so their subscriptions are made here, once.
            if (!this.isRegisterEvents) {
                EventBus.StartListeningEvent<Enter360VideoEvent>(OnEnter360Video);
                EventBus.StartListeningEvent<MovieTextureDestoryedEvent>(OnMovieTextureDestroyed);
                // check player in which region
                EventBus.StartListeningEvent<EnterSubregionEvent>(OnLocalPlayerEnterSubregion);
                // if start private talk, need to decrease the volume
                EventBus.StartListeningEvent<PrivateTalkStartEvent>(OnPrivateTalkStart);
                EventBus.StartListeningEvent<PrivateTalkStopEvent>(OnPrivateTalkStop);
                this.isRegisterEvents = true;
            } 
        }

        private void SetVolumeByCheckRegion()
        {
            // Example: window and user in the same subregion, not muted, no private talk, volume
            // 60 gives 60. A private talk gives 6, and another subregion gives 0.
            bool isInSameRegion = IsUserAndWindowAreInSameRegion();
            Debug.Log(string.Format("[PDSContentWindowMovMenuController::SetVolumeByCheckRegion]isInSameRegion:{0}", isInSameRegion));
            UpdateVolumeByRegion(isInSameRegion);
            AdjustVideoVolumeByPrivateTalkStatus(isInSameRegion);
        }

        private void UpdateVolumeByRegion(bool isSameRegion)
        {
            Debug.Log(string.Format("[PDSContentWindowMovMenuController][UpdateVolumeByRegion] isSameRegion: {0}, mov", isSameRegion));
            if (isSameRegion)
            {
                if (!isMute)
                {
                    Debug.Log(string.Format("[PDSContentWindowMovMenuController][UpdateVolumeByRegion] isMute false, set volume to {0}", nowVolume));
                    // GetNowHlsPlayer never creates a player, so with none this does nothing.
                    GetNowHlsPlayer()?.SetVolume(nowVolume);
                }
                else
                {
                    Debug.Log("[PDSContentWindowMovMenuController][UpdateVolumeByRegion] isMute true, set volume to 0");
                    GetNowHlsPlayer()?.SetVolume(0);
                }
            }
            else
            {
                Debug.Log("[PDSContentWindowMovMenuController][UpdateVolumeByRegion] not in same region, set volume to zero");
                GetNowHlsPlayer()?.SetVolume(0);
            }
        }

        private void AdjustVideoVolumeByPrivateTalkStatus(bool isSameRegion)
        {
            Debug.Log(string.Format("[PDSContentWindowMovMenuController][AdjustVideoVolumeByPrivateTalkStatus] isMute{0}, isSameRegion:{1} isPrivateTalkStart:{2}", this.isMute, isSameRegion, isPrivateTalkStart));
            // Outside the subregion, while muted or in 360 mode, the value set by
            // UpdateVolumeByRegion stands.
            if (!isSameRegion)
            {
                return;
            }
            if (isMute)
            {
                return;
            }
            if (is360Mode)
            {
                return;
            }
            // When the manager exists its state overrides the flag set by the talk events.
            if (VRMeetingPrivateTalkManager.instance != null)
            {
                isPrivateTalkStart = VRMeetingPrivateTalkManager.instance.IsPrivateTalking();
                Debug.Log($"[PDSContentWindowMovMenuController][AdjustVideoVolumeByPrivateTalkStatus] IsPrivateTalking:{isPrivateTalkStart}");
            }

            if (isPrivateTalkStart)
            {
                // Truncated tenth: 75 gives 7, and 5 gives 0.
                var tempOneTenth = (int)(nowVolume * 0.1f);
                Debug.Log($"[PDSContentWindowMovMenuController][AdjustVideoVolumeByPrivateTalkStatus] isMute false, isPrivateTalkStart set volume to {tempOneTenth}");
                GetNowHlsPlayer()?.SetVolume(tempOneTenth);
            }
            else
            {
                Debug.Log($"[PDSContentWindowMovMenuController][AdjustVideoVolumeByPrivateTalkStatus] isMute false, isPrivateTalkStop, set volume to {nowVolume}");
                GetNowHlsPlayer()?.SetVolume(nowVolume);
            }
        }

        private bool IsUserAndWindowAreInSameRegion(string userInWhichRegion = "")
        {
            string regionStr = string.Empty;
            try
            {
                // If the subregion lookup throws, the window counts as in the same region, so its
                // audio stays on.
                regionStr = VRMeetingSubregionManager.instance.GetSubregionIdForPoint(transform.position);
            }
            catch (Exception e)
            {
                Debug.LogError("[PDSContentWindowMovMenuController][IsUserAndWindowAreInSameRegion] GetSubregionIdForPoint error: " + e.ToString() + ", return true");
                return true;
            }

            // An empty argument means the user's current region.
            if (string.IsNullOrEmpty(userInWhichRegion))
            {
               userInWhichRegion = VRMeetingUserSubregionManager.instance.CurrentSelfRegion;
            }
            
            Debug.Log("[PDSContentWindowMovMenuController][IsUserAndWindowAreInSameRegion] Local user entered region: " + userInWhichRegion + ", in region:" + regionStr);
            if (userInWhichRegion == regionStr)
            {
                Debug.Log("[PDSContentWindowMovMenuController][IsUserAndWindowAreInSameRegion] same region return true");
                return true;
            }
            Debug.Log("[PDSContentWindowMovMenuController][IsUserAndWindowAreInSameRegion] different region return false");
            return false;
        }

        /// <summary>
        /// This many buffering starts without a buffering end trigger a player restart.
        /// </summary>
        private int MaxBufferingCount = 40;
        private void OnBufferingChanged(object obj, bool isBuffering)
        {
            Debug.LogFormat("[PDSContentWindowMovMenuController][OnBufferingChanged] isBuffering:{0}, bufferingCount:{1}", isBuffering, bufferingCount);
            // The blocker follows the buffering state, so a stalled video can't be used.
            uiView.SetBlockerActive(isBuffering);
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
                // The player is stopped at once and reloaded. The publisher or a private window
                // restores play or pause locally; a viewer reapplies the last received state.
                MovieTexture nowTexture = GetHlsPlayer(true);
                nowTexture.StopImmediately();
                var nowPlaying = isPlay;
                if (isSelfPublished || !IsPublished)
                {
                    PlayOnMovieTexture();
                    if (!nowPlaying)
                    {
                        PauseAndSeekToCurrentPos();
                    }
                    else
                    {
                        // A seek past the end gives -1, and the player is stopped instead.
                        float tempSeekTo = GetNowPlayDurationByHlsData();
                        if (tempSeekTo < 0)
                        {
                            nowTexture.Stop();
                            Debug.Log(string.Format("[UpdateMovData][PDSContentWindowWebPageMenuController][SetVideoStatusAndPos] seek time is less then 0:{0}, no need to do play or seek", tempSeekTo));
                            movMenuView.SetBlockerActive(false);
                            Video360SphereManager.Instance.DisableControls(false);
                        }
                        else
                        {
                            SeekToCurrectTime(nowTexture);
                        }
                    }
                }
                else
                {
                    SetVideoStatusAndPos(lastPlayPauseStatus);
                }
            }
        }

        private void OnFirstFrame()
        {
            Debug.LogFormat("[PDSContentWindowMovMenuController][OnFirstFrame]");
            // A stream whose data has no duration takes the player's at the first frame, converted
            // from milliseconds to seconds for both views.
            if (movieHlsData.totalVideoDuration == 0 && GetNowHlsPlayer() != null)
            {
                movieHlsData.totalVideoDuration = GetNowHlsPlayer().GetDuration() / 1000f;
                movMenuView.SetDuration(movieHlsData.totalVideoDuration);
                Video360SphereManager.Instance.SetDuration(movieHlsData.totalVideoDuration);
            }
            // The volume is recomputed as soon as there is a frame to hear.
            SetVolumeByCheckRegion();
        }

        private void SetVideoStatusAndPos(string state)
        {
            bufferingCount = 0;
            MovieTexture nowTexture = GetHlsPlayer();

            // The player is started first whatever the wanted state. "pause" then goes to the
            // recorded position; anything else seeks to the time elapsed since the published
            // start, or stops when that is past the end.
            if (nowTexture.GetState() == MovieTexture.State.UninitSource || nowTexture.GetState() == MovieTexture.State.Ended)
            {               
                PlayOnMovieTexture();
            }
            else if (nowTexture.GetState() == MovieTexture.State.Pause)
            {
                nowTexture.Resume();
            }
            else
            {
                nowTexture.Play();
            }

            if (state == "pause")
            {
                PauseAndSeekToCurrentPos();
            }
            else
            {
                float tempSeekTo = GetNowPlayDurationByHlsData();
                if (tempSeekTo < 0)
                {
                    nowTexture.Stop();
                    Debug.Log(string.Format("[UpdateMovData][PDSContentWindowWebPageMenuController][SetVideoStatusAndPos] seek time is less then 0:{0}, no need to do play or seek", tempSeekTo));
                    movMenuView.SetBlockerActive(false);
                    Video360SphereManager.Instance.DisableControls(false);
                }
                else
                {
                    SeekToCurrectTime(nowTexture);
                }
            }
        }

        //Trigger by update volume, playPuase, update duration, at window scale state(not edit mode), position/rotation
        private void SyncPublishedData(bool isPlay, float volume, bool onlyVolume = false, bool isImmediately = false)
        {
            // Publishes the given play state, nowVolume and the current 360 state from the sphere,
            // then sends the guid again so other clients follow.
            MovieTexture texture = GetHlsPlayer();
            if (texture == null)
            {
                return;
            }

            Debug.Log("[UpdateMovData][PDSContentWindowWebPageMenuController][SyncPublishedData] MovieHlsData: " + movieHlsData?.ToString());

            PDSContentWindowMovExtraData extra = new PDSContentWindowMovExtraData();
            extra.idx = nowMovieTextureIdx;
            if (!isPlay)
            {
                extra.state = "pause";
            }
            else
            {
                extra.state = "play";
            }
            extra.volume = nowVolume;
            extra.is360VideoMode = Video360SphereManager.Instance.IsShow;
            extra.playModeOf360 = (int)Video360SphereManager.Instance.GetPlayMode();
            if (movieHlsHDData != null)
            {
                extra.hdData = movieHlsHDData;
            }

            // Passing false keeps the existing owner, so a co-owner's sync doesn't take over the
            // window.
            UpdatePublishedContentWindowData(JsonUtility.ToJson(movieHlsData), JsonUtility.ToJson(extra), false);

            statusBarMovCtrl.UpdateDataToServer(delegate ()
            {
                Debug.Log("[PDSContentWindowMovMenuController][SyncPublishedData] Published a content window, guid : " + myPublishedContentWindowData.guid);

                // Because we allow co-owner can update data, we have to send message when both is owner and co-owner
                VRMeetingMultiplayerManager.instance.SendPublishNewContentWindowMessage(myPublishedContentWindowData.guid);
            },
            delegate(string inErr)
            {
                Debug.Log("[PDSContentWindowMovMenuController][SyncPublishedData] Error : " + inErr);
            },
            isImmediately);
        }

        public bool IsMute()
        {
            return isMute;
        }

        /// <summary>
        /// Change volume by scroll bar
        /// </summary>
        /// <param name="volume"></param>
        public void OnVolumeChanged(float volume)
        {
            MovieTexture nowTexture = GetHlsPlayer();
            if (nowTexture == null)
            {
                return;
            }

            Debug.Log(string.Format("[PDSContentWindowMovMenuController::OnVolumeChanged] volume:{0}", volume));
            // The slider value goes to the player directly, without the subregion and private-talk
            // rules until the next recompute; zero counts as mute.
            nowTexture.SetVolume(volume);
            if (volume == 0f)
            {
                isMute = true;
                movMenuView.SetMute(true);
            }
            else
            {
                isMute = false;
                movMenuView.SetMute(false); 
            }
            // Truncated: 63.7 is stored as 63. It is published only when the bar is released,
            // through OnVolumeBarPressUp.
            nowVolume = (int)volume;
        }

        public void OnVolumeBarPressUp(Hand hand, InputInfo info)
        {
            if (isErrorOccur)
            {
                Debug.LogError("[PDSContentWindowMovMenuController::OnVolumeBarPressUp isErrorOccur return");
                return;
            }

            UpdateVolumeInfoInPublished();
        }

        /// <summary>
        /// Change to mute or non mute
        /// </summary>
        public void OnAudioBtnClicked()
        {
            if (isErrorOccur)
            {
                Debug.LogError("[PDSContentWindowMovMenuController::OnAudioBtnClicked isErrorOccur return");
                return;
            }

            MovieTexture nowTexture = GetHlsPlayer();
            if (nowTexture == null)
            {
                return;
            }

            Debug.Log(string.Format("[PDSContentWindowMovMenuController::OnAudioBtnClicked] isMute:{0}", isMute));
            // Muting remembers the player's current volume and sets the view to 0; unmuting sets
            // the view back to that value. The player itself isn't set here.
            isMute = !isMute;
            if (isMute)
            {
                muteBeforeVolume = (int)nowTexture.GetVolume();
                movMenuView.SetAudioVolume(0);
                Debug.Log(string.Format("[PDSContentWindowMovMenuController::OnAudioBtnClicked] isMute:{0}, muteBeforeVolume:{1}", isMute, muteBeforeVolume));
            }
            else
            {
                movMenuView.SetAudioVolume(muteBeforeVolume);
                Debug.Log(string.Format("[PDSContentWindowMovMenuController::OnAudioBtnClicked] isMute:{0}, muteBeforeVolume:{1}", isMute, muteBeforeVolume));
            }

            UpdateVolumeInfoInPublished();
        }

        private void UpdateVolumeInfoInPublished()
        {
            // Private windows keep volume changes local.
            if (!IsPublished)
            {
                return;
            }

            //Because we allow co-owner to change content window no matter who is published content window,
            //there's no need to oncheck if I'm owner
            SyncPublishedData(isPlay, nowVolume, true);
        }

        public void DisableControls(bool isDisable)
        {
            // Disabling locks the buttons. Enabling restores the play/pause button from the
            // player's state, and does nothing with no player.
            movMenuView.SetBlockerActive(isDisable);
            if (isDisable)
            {
                movMenuView.SetPlayPauseBtnStateDisable();
            }
            else
            {
                MovieTexture nowTexture = GetHlsPlayer(true);
                if (nowTexture == null)
                {
                    return;
                }

                movMenuView.SetPlayPauseBtnStateEnable(nowTexture.GetState());
            }
        }

        /// <summary>
        /// Show dialog when receive playmode sync message from others 
        /// </summary>
        private void ShowEnter360ModeDialog()
        {            
            // The dialog shows the owner's name from the sphere, or an empty name without one.
            string ownerName = "";
            if (Video360SphereManager.Instance != null)
            {
                ownerName = Video360SphereManager.Instance.OwnerName;
            }
            string[] param = new string[] { ownerName };
            Debug.Log("[PDSContentWindowMovMenuController][ShowEnter360ModeDialog] ownerName: " + param[0]);

            VRMeetingDialogManager.instance.OpenDialog(
                "Enter360ModeDialog",
                VRMeetingDialogManager.DialogPriority.Info,
                VRMeetingDialogManager.DialogType.ConfirmCancel,
                Sharing360VideoMsgBoxTitleLocalizationKey,
                Sharing360VideoMsgBoxInfoLocalizationKey,
                "STRING_ContentWindow_AcceptRejectPermissionWindow_AcceptBtnText",
                "STRING_ContentWindow_AcceptRejectPermissionWindow_RejectBtnText",
                OnConfirmEnter360ModeDialog,
                OnCancelEnter360ModeDialog,
                true,
                true,
                param);
        }

        private void OnConfirmEnter360ModeDialog()
        {
            Debug.Log(string.Format("[PDSContentWindowMovMenuController][OnConfirmEnter360ModeDialog] Video360Sphere.Instance.IsPublishShow: {0}",
                    Video360SphereManager.Instance.IsPublishShow));
            // If the publisher left 360 mode before this user accepted, nothing is shown.
            if (!Video360SphereManager.Instance.IsPublishShow)
            {
                return;
            }

            Video360SphereManager.Instance.Show((isConfirmed) => {
                if (!isConfirmed)
                {
                    return;
                }
                Debug.Log("[PDSContentWindowMovMenuController][OnConfirmEnter360ModeDialog] Show isConfirmed true, UpdateVolumeByRegion");
                UpdateVolumeByRegion(true);
            }, true);
        }

        private void OnCancelEnter360ModeDialog()
        {
            // Once a 2D menu is open the rejoin message key is switched, and it stays switched for
            // later dialogs of this window.
            if (VRMeeting2DMenuManager.IsOpen)
            {
                Sharing360VideoMsgBoxNotifyReJoinInfoLocalizationKey = "STRING_Viewer_Rejoin360video_Message";
            }
            Debug.Log("[PDSContentWindowMovMenuController][OnCancelEnter360ModeDialog]");

            VRMeetingDialogManager.instance.OpenDialog(
                "Enter360ModeCanRejoinDialog",
                VRMeetingDialogManager.DialogPriority.Info,
                VRMeetingDialogManager.DialogType.Confirm,
                Sharing360VideoMsgBoxTitleLocalizationKey,
                Sharing360VideoMsgBoxNotifyReJoinInfoLocalizationKey,
                "STRING_MessageMenu_Btn_OK",
                "STRING_MessageMenu_Btn_OK",
                null,
                null);
        }

        /// <summary>
        /// Check to sync play mode if is published
        /// </summary>
        /// <param name="mode"></param>
        public void On360PlayModeChanged(Control360PanelController.PlayMode mode)
        {
            Debug.Log(string.Format("[PDSContentWindowMovMenuController][On360PlayModeChanged] {0} isSelfPublished:{1}", mode, isSelfPublished));
            // Only the client that published the window syncs a play-mode change.
            if (!isSelfPublished)
            {
                return;
            }
            
            SyncPublishedData(isPlay, nowVolume);
        }
        //---------------------------------- end of Multiplayer

        //---------------------------------------- start of seek
        private void Update()
        {
            // Each frame reads only an existing player; with none, the UI isn't updated.
            MovieTexture nowTexture = GetNowHlsPlayer();

            if (nowTexture == null)
            {
                return;
            }

            //Update current time for long time play status change in 360 mode
            if (nowTexture.GetState() == MovieTexture.State.Ended)
            {
                isPlay = false;
            }

            //------------------------------------------------
            movMenuView.SetBtnState(nowTexture.GetState());
            // Player positions are in milliseconds, and the view gets seconds.
            currentTime = TimeSpan.FromMilliseconds(nowTexture.GetCurrentPosition());
            duration = TimeSpan.FromMilliseconds(nowTexture.GetDuration());
            movMenuView.SetCurrentPlayTime(nowTexture.GetCurrentPosition() / 1000f, !isPlayTimeBarPressDown); //如果正在拉就不更新
        }

        protected override void OnPDSContentWindowNumChangedEvent(PDSContentWindowNumChangedEvent inEvent)
        {
            Debug.Log("[PDSContentWindowMovMenuController][OnPDSContentWindowNumChangedEvent][Enter]");

            base.OnPDSContentWindowNumChangedEvent(inEvent);

            // Check if this cw is own by you
            SetupOwnerButtons();

            // Runs whenever any window is published or unpublished, to update this window's
            // buttons for the new count.
            statusBar.StatusBarView.SetOpenCastToBigScrnMenuBtnByBigScrnNum();

            // Check if cw is mine
            bool isCwMine = false;
            if (myPublishedContentWindowData != null)
            {
                if (myPublishedContentWindowData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id ||
                    string.IsNullOrEmpty(myPublishedContentWindowData.ownerId))
                {
                    isCwMine = true;
                }
            }
            else
            {
                isCwMine = true;
            }


            // Over the movie publish limit, publishing is turned off, but the client that
            // published can still cast. The sphere is told the limit only for windows this client
            // didn't publish.
            if (isCwMine)
            {
                // Check if the number of content window is over limited
                if (ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPublishedMovNumberLimit())
                {
                    Debug.Log("[PDSContentWindowMovMenuController][OnPDSContentWindowNumChangedEvent][SetPublishBtnEnable] false");

                    statusBar.StatusBarView.SetPublishBtnEnable(false);
                    statusBar.StatusBarView.SetUnPublishBtnEnable(true);
                    statusBar.StatusBarView.SetCastRootBtnEnable(isSelfPublished);
                    
                    if (!isSelfPublished)
                        Video360SphereManager.Instance.SetOverLimit(true);
                }
                else
                {
                    Debug.Log("[PDSContentWindowMovMenuController][OnPDSContentWindowNumChangedEvent][SetPublishBtnEnable] true");

                    statusBar.StatusBarView.SetPublishBtnEnable(true);
                    statusBar.StatusBarView.SetCastRootBtnEnable(true);
                    
                    if (!isSelfPublished)
                        Video360SphereManager.Instance.SetOverLimit(false);
                }
            }
                       
            // Coming after the limit check, this keeps the unpublish button on for the publisher
            // whatever the count.
            if (isSelfPublished)
            {
                    statusBar.StatusBarView.SwitchToUnPublishBtn();
                    statusBar.StatusBarView.SetUnPublishBtnEnable(true);
            }

            // No additional publish/unpublish/scale while casting to big screen
            if (IsCastingToAnyBigScreen())
            {
                // The screen-mode lock runs last, so it wins over the button states set above.
                Debug.Log("[PDSContentWindowMovMenuController][OnPDSContentWindowNumChangedEvent] This is a window cast as big screen, need to disable scale and publish buttons");
                statusBar.StatusBarView.SetPublishBtnEnable(false);
                statusBar.StatusBarView.SetUnPublishBtnEnable(false);
                statusBar.StatusBarView.SetOpenScaleMenuBtnEnable(false);
                statusBar.StatusBarView.SetCloseScaleMenuBtnEnable(false);
            }

            Debug.Log("[PDSContentWindowMovMenuController][OnPDSContentWindowNumChangedEvent][Leave]");
        }

        private void OnSelfPDSContentWindowApplicationPause(PDSStackUiDeviceApplicationPauseEvent theEvent)

        {
            // A destroyed or closed window ignores pause events.
            if (IsDestroyed ||  isClosed)
            {
                Debug.Log(string.Format("[PDSContentWindowMovMenuController][OnSelfPDSContentWindowApplicationPause] inPause : {0}, isDestoryed:{1}, isClosed:{2} return", theEvent.isPause, IsDestroyed, isClosed));
                return;
            }
            Debug.Log(string.Format("[PDSContentWindowMovMenuController][OnSelfPDSContentWindowApplicationPause] inPause : {0}, isPlay:{1}", theEvent.isPause, isPlay));

            if(theEvent.isPause)
            {
                // On losing focus, the player pauses internally and isPlay is left as it is, so
                // the state to come back to is kept.
                MovieTexture nowTexture = GetHlsPlayer(true);
                if (nowTexture != null)
                {
                    Debug.Log("[PDSContentWindowMovMenuController::OnSelfPDSContentWindowApplicationPause: nowTexture pause it");
                    nowTexture.PauseInternal();
                }                    
            }
            else //ApplicationPause true, then you switch to another //when you switch back
            {
                Debug.Log("[PDSContentWindowMovMenuController][OnSelfPDSContentWindowApplicationPause] inPause false");
                // On return the publisher pauses at the recorded position and publishes at once. A
                // viewer that was playing reapplies the last received state and seeks to the
                // current time.
                if (isSelfPublished)
                {
                    PauseAndSeekToCurrentPos();
                    SyncPublishedData(isPlay, nowVolume, false, true);
                }
                else
                {
                    if (isPlay)
                    {
                        SetVideoStatusAndPos(lastPlayPauseStatus);
                    }
                }
            }
        }

        #region Seek by ui and drag message
        /// <summary>
        /// For receiving data
        /// </summary>
        /// <param name="seekTime"></param>
        public void SetSeekTimeOnUI(float seekTime)
        {
            Debug.Log(string.Format("[PDSContentWindowMovMenuController::SetSeekTime] seekTime:{0}", seekTime));
            movMenuView.SetCurrentPlayTime(seekTime);
        }

        /// <summary>
        /// Show the seek time when press down the time slider
        /// </summary>
        /// <param name="hand"></param>
        /// <param name="info"></param>
        public void OnPlayTimeBarPressDown(Hand hand, InputInfo info)
        {
            if (isErrorOccur)
            {
                Debug.LogError("[PDSContentWindowMovMenuController::OnPlayTimeBarPressDown isErrorOccur return");
                return;
            }

            isPlayTimeBarPressDown = true;
        }

        /// <summary>
        /// When slider value change
        /// </summary>
        /// <param name="hand"></param>
        /// <param name="info"></param>
        public void OnPlayTimeBarPress(Hand hand, InputInfo info)
        {
        }

        /// <summary>
        /// Seek process
        /// </summary>
        /// <param name="hand"></param>
        public void OnPlayTimeBarPressUp(Hand hand)
        {
            if (isErrorOccur)
            {
                Debug.LogError("[PDSContentWindowMovMenuController::OnPlayTimeBarPressUp isErrorOccur return");
                return;
            }
            // Seeks to the bar's value. The press flag stays set one more second, so Update
            // doesn't jump the bar back before the player reports the new position.
            SeekByUITime(true);
            Debug.Log($"[PDSContentWindowMovMenuController::OnPlayTimeBarPressUp] nowPlayTime:{nowPlayTime}");

            StartCoroutine(AfterOneSecondToResetPressDown());
        }

        /// <summary>
        /// Sync seek(drag) time to others when pointer up at seek bar
        /// </summary>
        private void SyncSeekTimeToOthers()
        {
            //Convert to time(in sec) to stamp
            movieHlsData.currentTime = (long)(nowPlayTime * 1000);
            // Example: bar at 42.5 s gives currentTime 42,500 and a start stamp of now minus
            // 42,500. That is the same form UpdateCurrentPlayTime writes, so viewers work out the
            // same elapsed time.
            movieHlsData.movieStartTime = System.DateTimeOffset.Now.ToUnixTimeMilliseconds() - movieHlsData.currentTime;

            Debug.Log($"[PDSContentWindowMovMenuController][SyncSeekTimeToOthers], isPlay:{isPlay}, start time {movieHlsData.movieStartTime}, current time {movieHlsData.currentTime}");
            SyncPublishedData(isPlay, nowVolume, false, true);
        }

        private void SeekByUITime(bool isBySelf = false)
        {
            if (isBySelf)
            {
                // Only a seek made on this client reads the bar; otherwise the last nowPlayTime is
                // used.
                nowPlayTime = movMenuView.GetCurrentPlayTime();
            }

            MovieTexture nowTexture = GetNowHlsPlayer();
            if (nowTexture == null)
            {
                return;
            }

            Debug.LogFormat("[PDSContentWindowMovMenuController][SeekByUITime] seek to {0} sec, hls player key: {1}", nowPlayTime, nowHlsPlayerKey);
            nowTexture.Seek(nowPlayTime * 1000);
            // A paused video stays paused after the seek.
            if (!isPlay)
            {
                nowTexture.Pause();
            }

            bool isCowPublished = false;
            if (myPublishedContentWindowData != null)
            {
                isCowPublished = myPublishedContentWindowData.HasCoOwnerId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
            }
            // The seek is published only by the publisher or a co-owner, and only for this
            // client's own seek.
            if (isBySelf && (isSelfPublished || isCowPublished))
            {
                //Because we allow co-owner to change content window no matter who is published content window,
                //there's no need to oncheck if I'm owner
                SyncSeekTimeToOthers();
            }
        }

        /// <summary>
        /// Show nowtime for a while
        /// </summary>
        /// <returns></returns>
        private IEnumerator AfterOneSecondToResetPressDown()
        {
            yield return new WaitForSeconds(1);
            isPlayTimeBarPressDown = false;
        }
        #endregion

        #region Second screen
        public override void UnCastToScreen(int inScreenIndex = 0, VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb = null, CallbackDefs.StringDelegate inErrCb = null, bool inImmediately = false, bool inNeedToMoveToHmd = true)
        {
            // The stop-sharing telemetry is raised right after the request is sent, not when it
            // completes.
            base.UnCastToScreen(inScreenIndex, inCb, inErrCb, inImmediately, inNeedToMoveToHmd);
            #region <Telemetry>
            EventBus.TriggerEvent(new TelemetryStopSharingContentEvent(TelemetryContentCategory.File, FileType.Movie, TelemetrySharingTarget.BigScreen));
            #endregion
        }

        public override bool CastToScreen(int inScreenIndex = 0, VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb = null, CallbackDefs.StringDelegate inErrCb = null)
        {
            Debug.Log("[PDSContentWindowMovMenuController][CastToScreen]");
            #region <Telemetry>
            EventBus.TriggerEvent(new TelemetryStartSharingContentEvent(TelemetryContentCategory.File, FileType.Movie, TelemetrySharingTarget.BigScreen));
            #endregion

            return base.CastToScreen(inScreenIndex, inCb, inErrCb);
        }
        #endregion

        public void OnMediaPlayerError(object sender, HTCMoviePlayer.IMediaPlayer.ErrorCode errorCode)
        {
            Debug.LogError(string.Format("[PDSContentWindowMovMenuController][OnMediaPlayerError] {0} isSelfOpen:{1}", errorCode, isSelfOpened));
            // Errors on windows built from published data are ignored; only the client that opened
            // the window sees the error panel.
            if (!isSelfOpened)
            {
                return;
            }

            movMenuView.SetBlockerActive(false);
            // From here on, every user control returns early.
            isErrorOccur = true;
            MovieTexture nowTexture = GetHlsPlayer(true);
            // The player is stopped and cleared, but it stays under this window's key.
            nowTexture.StopImmediatelyAndClear();

            string errorTitle = "";
            string errorMsg = "";
            if (errorCode == HTCMoviePlayer.IMediaPlayer.ErrorCode.DecodeFailed)
            {
                errorTitle = videoDecodeFailTitleKey;
                errorMsg = videoDecodeFailMsgKey;
            }
            else if (errorCode == HTCMoviePlayer.IMediaPlayer.ErrorCode.LoadFailed)
            {
                errorTitle = videoLoadFailTitleKey;
                errorMsg = videoLoadFailMsgKey;
            }

            string msgTitle = "";
            // A text that can't be found falls back to the key itself. An error code other than
            // these two gives an empty title and message.
            string loadedTitle = LanguageManager.Instance.GetTextValue(errorTitle);
            if (loadedTitle != null)
            {
                msgTitle = loadedTitle;
            }
            else
            {
                msgTitle = errorTitle;
            }

            string msgInfo = "";
            string loadInfo = LanguageManager.Instance.GetTextValue(errorMsg);
            if (loadInfo != null)
            {
                msgInfo = loadInfo;                
            }
            else
            {
                msgInfo = errorMsg;
            }

            movMenuView.ShowVideoErrorPanel(true,msgTitle, msgInfo);
            // In 360 mode the same message is shown in the sphere as well.
            if (is360Mode)
            {
                Video360SphereManager.Instance.ShowErrorMsg(msgTitle, msgInfo); 
            }
        }
    }
}
