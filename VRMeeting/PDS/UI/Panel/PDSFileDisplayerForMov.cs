/*
 * Shows a selected movie file and opens it as a content window, either normally or in 360 mode. On
 * Show, both open buttons are disabled and the parent file browser is blocked while the web
 * service is asked for the movie's HLS data. When the reply arrives, the code decides whether the
 * 360 button is visible and whether the buttons are enabled, based on the movie window limit. The
 * reply reaches Show's lambda through one stored callback field, which the success and error
 * handlers each invoke once and then clear. Opening a movie stops any browser drag, raises a
 * create-window event, refreshes the open button, closes the browser and sends telemetry.
 */
using CommonComponent;
using UnityEngine;
using RestSharp;
using TMPro;

namespace VRMeeting.PDS.UI.Panel
{
    using VRMeeting.Events.UI;
    using VRMeeting.PDS.UI.ContentWindow;

    public class PDSFileDisplayerForMov : PDSFileDisplayerBase
    {

        [SerializeField]
        private VRMeeting.Menu.InteractionMenu.InteractButton openAs360VideoBtn = null;

        [SerializeField]
        private TextMeshProUGUI openAs360BtnText = null;


        private delegate void OnGetHlsData(VRMeeting.Data.MovieHlsData movHlsData);
        /// <summary>
        /// Holds the pending reply handler. Only one is kept: a second request replaces it, and
        /// whichever reply arrives first consumes and clears it, so later replies are ignored.
        /// </summary>
        private OnGetHlsData onGetMovieFileHlsDataCb = null;

        /// <summary>
        /// Looked up once from parentPanelGameObject in Show or OpenMovieWindow and then cached. It
        /// stays null if there is no parent or the component is missing, and every use checks for
        /// that.
        /// </summary>
        private PDSPanelFileBrowserController fileBrowser = null;

        /// <summary>
        /// Both buttons start disabled and the browser stays blocked until the HLS reply arrives,
        /// so the movie cannot be opened before its 360 flag and the window limit are known.
        /// </summary>
        public override void Show(FileOpUiEvents.SingleFileData inFileData, object inOtherParam, CallbackDefs.ObjDelegate inCb = null, CallbackDefs.StringDelegate inErrCb = null)
        {
            Debug.Log("[PDSFileDisplayerForMov][Show]");
            base.Show(inFileData, inOtherParam, null, null);

            EnableOpenBtn(false);
            EnableOpenAs360VideoBtn(false);

            if (null == fileBrowser)
            {
                if (null != parentPanelGameObject)
                {
                    fileBrowser = parentPanelGameObject.GetComponent<PDSPanelFileBrowserController>();
                }
                else
                {
                    Debug.LogError("[PDSFileDisplayerForMov][Show] No parentPanelGameObject");
                }
            }

            if (null != fileBrowser)
            {
                fileBrowser.SetBlockerActive(true);
            }

            // The lambda runs on success and on failure. On failure or unparsable data inData is
            // null, so tempIs360Video stays false and the 360 button is hidden, because
            // Force360Video is applied only when data exists.
            GetMovieFileHlsData(inFileData.name, inFileData.underFolder, (VRMeeting.Data.MovieHlsData inData) =>
            {
                bool tempIs360Video = false;
                if (null != inData)
                {
                    tempIs360Video = inData.is360Video;
                    if (VRMeeting.PDS.UI.ContentWindow.PDSContentWindowMovMenuController.Force360Video)
                    {
                        tempIs360Video = true;
                    }
                }

                Debug.Log("[PDSFileDisplayerForMov][Show] tempIs360Video : " + tempIs360Video.ToString());
                ShowOpenAs360VideoBtn(tempIs360Video);

                // The 360 button's enable state is set even when it is hidden; for example, under
                // the limit both buttons become enabled.
                if (CommonComponent.ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPrivateAndPublishedMovNumberLimit())
                {
                    Debug.Log("[PDSFileDisplayerForMov][Show] Over limit, disable the open button");
                    EnableOpenBtn(false);
                    EnableOpenAs360VideoBtn(false);
                }
                else
                {
                    Debug.Log("[PDSFileDisplayerForMov][Show] Not over limit, enable the open button");
                    EnableOpenBtn(true);
                    EnableOpenAs360VideoBtn(true);
                }

                // Unblocking comes last, so the browser stays blocked until the buttons match the
                // reply.
                if (null != fileBrowser)
                {
                    fileBrowser.SetBlockerActive(false);
                }
            });
        }


        /// <summary>
        /// Builds the request from the file name, the folder, the current file room token and the
        /// user ID, stores inCb, and then sends the request; its completion or error handler calls
        /// inCb back.
        /// </summary>
        private void GetMovieFileHlsData(string inFilename, string inUnderFolder, OnGetHlsData inCb)
        {
            Debug.Log("[PDSFileDisplayerForMov][GetMovieFileHlsData][Enter]");

            VRMeeting.Data.FileNameTokenUid tempParam = new VRMeeting.Data.FileNameTokenUid();
            tempParam.filepath = inFilename;
            tempParam.underFolder = inUnderFolder;
            tempParam.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

            if (null != VRMeetingDataManager.instance.UsersData.Me)
            {
                tempParam.Uid = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            }
            else
            {
                Debug.LogError("[PDSFileDisplayerForMov][GetMovieFileHlsData] Unable to get user ID");
                // Fallback ID used when there is no current user; the request is still sent.
                tempParam.Uid = "1";
            }

            tempParam.PageIndex = 1;


            // Stored before the request is sent, so the handlers find it however soon the reply
            // comes.
            onGetMovieFileHlsDataCb = inCb;

            VrMeetingWebServiceHelper tempHttpHelper = new VrMeetingWebServiceHelper();
            tempHttpHelper.OpenHlsMovieFileRequest(tempParam, OnGetMovieFileHlsDataComplete, OnGetMovieFileHlsDataError);

            Debug.Log("[PDSFileDisplayerForMov][GetMovieFileHlsData][Leave]");
        }

        private void OnGetMovieFileHlsDataComplete(string inStr)
        {
            Debug.Log("[PDSFileDisplayerForMov][OnMovieHlsComplete]");

            // A null parse result is logged but still passed on, so the caller gets the same null
            // as on the error path.
            VRMeeting.Data.MovieHlsData tempData = JsonUtility.FromJson<VRMeeting.Data.MovieHlsData>(inStr);

            if (null == tempData)
            {
                Debug.LogError($"[PDSFileDisplayerForMov][OnMovieHlsComplete] Unable to parse data, raw return str : {inStr}");
            }

            if (null != onGetMovieFileHlsDataCb)
            {
                onGetMovieFileHlsDataCb(tempData);
                onGetMovieFileHlsDataCb = null;
            }
        }

        private void OnGetMovieFileHlsDataError(string inErr)
        {
            Debug.LogError("[PDSFileDisplayerForMov][OnGetMovieFileHlsDataError] inErr : " + inErr);

            // The error path always reports null, and Show's lambda then takes its non-360 branch.
            if (null != onGetMovieFileHlsDataCb)
            {
                onGetMovieFileHlsDataCb(null);
                onGetMovieFileHlsDataCb = null;
            }
        }



        public void OnOpenBtnClick()
        {
            Debug.Log("[PDSFileDisplayerForMov][OnOpenBtnClick]");
            OpenMovieWindow(false);
        }

        public void OnOpenAs360BtnClick()
        {
            Debug.Log("[PDSFileDisplayerForMov][OnOpenAs360BtnClick]");
            OpenMovieWindow(true);
        }

        /// <summary>
        /// The package wraps fileData with the 360 flag set by the button pressed: OnOpenBtnClick
        /// passes false and OnOpenAs360BtnClick passes true.
        /// </summary>
        private void OpenMovieWindow(bool inOpenAs360Video)
        {
            Debug.Log($"[PDSFileDisplayerForMov][OpenMovieWindow] inOpenAs360Video : {inOpenAs360Video}");

            VRMeeting.PDS.UI.ContentWindow.PDSMovDataPackage tempPackage = new VRMeeting.PDS.UI.ContentWindow.PDSMovDataPackage(fileData);
            tempPackage.isOpenWith360Mode = inOpenAs360Video;

            if (null == fileBrowser)
            {
                if (null != parentPanelGameObject)
                {
                    fileBrowser = parentPanelGameObject.GetComponent<PDSPanelFileBrowserController>();
                }
                else
                {
                    Debug.LogError("[PDSFileDisplayerForMov][OpenMovieWindow] No parentPanelGameObject");
                }
            }

            // As the log states, an active drag is stopped before the create event is raised, so
            // the new content window goes into a new stack.
            if (null != fileBrowser && fileBrowser.StatusBar.IsDragging())
            {
                Debug.Log($"[PDSFileDisplayerForMov][OpenMovieWindow] The file browser is dragging, need to stop drag to put it in a new stack then create new content window");
                fileBrowser.StatusBar.StopDragging();
            }

            // Requests the new window for the right hand, passing the parent panel and the
            // package.
            EventBus.TriggerEvent(new VRMeeting.Events.PDS.UI.ContentWindow.PDSCreateMovFileWindowEvent(CommonComponent.Hand.RIGHT, parentPanelGameObject, tempPackage));

            // The limit is checked after the create event is raised. Only the regular open button
            // is refreshed here; the 360 button keeps its current state.
            if (CommonComponent.ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPrivateAndPublishedMovNumberLimit())
            {
                Debug.Log("[PDSFileDisplayerForMov][OpenMovieWindow] Over limit, disable the open button");
                EnableOpenBtn(false);
            }
            else
            {
                Debug.Log("[PDSFileDisplayerForMov][OpenMovieWindow] Not over limit, enable the open button");
                EnableOpenBtn(true);
            }

            // The browser closes after every open, whichever button was used.
            if (null != fileBrowser)
            {
                Debug.Log("[PDSFileDisplayerForMov][OpenMovieWindow] Try to close file browser when open a content window");
                fileBrowser.OnCloseBtnPressUp();
            }
            else
            {
                Debug.LogError("[PDSFileDisplayerForMov][OpenMovieWindow] parentPanelGameObject is not a file browser");
            }

            Debug.Log("[PDSFileDisplayerForMov][OpenMovieWindow] Send telemetry");
            EventBus.TriggerEvent(new VRMeeting.Events.TelemetryEvents.TelemetryOpenFileRequestEvent(Events.UI.FileType.Movie));
        }

        private void ShowOpenAs360VideoBtn(bool inShow)
        {
            if (null != openAs360VideoBtn)
            {
                // SetActive is called only when the requested visibility differs from the current
                // active state.
                if (inShow != openAs360VideoBtn.gameObject.activeSelf)
                {
                    openAs360VideoBtn.gameObject.SetActive(inShow);
                }
            }
        }

        /// <summary>
        /// Also runs SetupL10NTexts on every call, so the 360 label is refreshed each time, for
        /// example twice during one Show.
        /// </summary>
        private void EnableOpenAs360VideoBtn(bool inEnable)
        {
            if (null != openAs360VideoBtn)
            {
                openAs360VideoBtn.SetBtnEnable(inEnable);
            }
            SetupL10NTexts();
        }


        /// <summary>
        /// Runs the base text setup first, then sets the 360 label from its localization key. The
        /// label object is hidden while the text is assigned and is always left active afterward.
        /// </summary>
        protected override void SetupL10NTexts()
        {
            base.SetupL10NTexts();

            if (null != openAs360BtnText)
            {
                openAs360BtnText.gameObject.SetActive(false);

                openAs360BtnText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_FileBrowser_Btn_Open_360video");
                openAs360BtnText.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Clearing the pending callback means a reply that arrives after destruction finds nothing
        /// to invoke, because both handlers check for null.
        /// </summary>
        private void OnDestroy()
        {
            onGetMovieFileHlsDataCb = null;
        }
    }
}
