/*
 * Stores and reads back the room's shared presentation state through a web service helper, keyed
 * by the current file room's id and token. Each save builds an upload object from the session's
 * CurrentFileRoomData and hands it to a new VrMeetingWebServiceHelper together with a success
 * handler and an error handler. Those handlers log, raise event-bus events and fire any callback
 * the caller supplied. Caller callbacks wait in manager fields between request and answer, so one
 * callback of each kind is pending at a time, and each is cleared after it runs. Reads skip the
 * request when session data is missing and turn answers into events such as
 * SetBigScreenPresenterEvent, PlayPptHlsEvent or VRMeetingMultiplayerClosePptEvent. Clean methods
 * send empty strings through the same requests.
 */
using UnityEngine;
using System.Collections.Generic;
using CommonComponent;
using CommonComponent.Multiplayer;
using System;
//using VRMeeting.UI.MessageBox;
using Newtonsoft.Json;

using VRMeeting.Session;
using static VRMeeting.Events.UI.FileOpUiEvents;
using VRMeeting.Data;
using VRMeeting.Events.Multiplayer;
using UnityEngine.Networking;
using VRMeeting.Events.RoomDataEvents;
using VRMeeting.Events;
using VRMeeting.Events.WebView;
using VRMeeting.Events.UI;

namespace VRMeeting.Multiplayer {
    public partial class VRMeetingMultiplayerManager : MultiplayerManager {

        #region Save Presenter Api.

        /// <summary>
        /// SavePresenterRequestEvent is raised before sending. The success handler raises
        /// SavePresenterRequestCompleteEvent and the error handler raises
        /// SavePresenterRequestErrorEvent. SessionData.CurrentFileRoomData must be set, because it
        /// is used here without the null check that the read methods make.
        /// </summary>
        public void SaveCurrentPresenterState(string id, string name = "", bool isImmediately = false, CallbackDefs.VoidDelegate savePresenterCompleteCb = null, CallbackDefs.StringDelegate savePresenterErrorCb = null) {

            Debug.Log("[VRMeetingMultiplayerManager][SaveCurrentPresenterState] Save presenter: " + id);
            EventBus.TriggerEvent(new SavePresenterRequestEvent());

            VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();

            UpdateContentRoomPresenterData uploadData = new UpdateContentRoomPresenterData();
            // Only the presenter and web-view owner uploads carry the full version; the content
            // and picture data uploads below send none.
            uploadData.version = Version.GetFullVersion();
            uploadData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            uploadData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            uploadData.presenterId = id;
            uploadData.presenterName = name;
            // The callbacks live in fields, not in the request. A second save started before the
            // first answers replaces them, and the first caller's callbacks then never run.
            this.savePresenterCompleteCb = savePresenterCompleteCb;
            this.savePresenterErrorCb = savePresenterErrorCb;
            webHelper.SetContentRoomPresenterDataRequest(uploadData, OnSaveCurrentPresenterResult, OnSaveCurrentPresenterResultError, isImmediately);
        }


        /// <summary>
        /// Follows the same flow as SaveCurrentPresenterState, with a screen index added to the
        /// upload. It shares savePresenterErrorCb and the error handler with the single-screen
        /// save, so an error from either path goes to whichever error callback was stored last.
        /// </summary>
        public void SaveCurrentPresenterStateToScreenIndex(int inScreenIndex, string id, string name = "", bool isImmediately = false, CallbackDefs.ObjDelegate savePresenterToScreenIndexCompleteCb = null, CallbackDefs.StringDelegate savePresenterErrorCb = null) {

            Debug.Log("[VRMeetingMultiplayerManager][SaveCurrentPresenterStateToScreenIndex] Save presenter: " + id + ", inScreenIndex : " + inScreenIndex);
            EventBus.TriggerEvent(new SavePresenterRequestEvent());

            VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();

            UpdateContentRoomPresenterDataScreens uploadData = new UpdateContentRoomPresenterDataScreens();
            uploadData.version = Version.GetFullVersion();
            uploadData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            uploadData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            uploadData.presenterId = id;
            uploadData.presenterName = name;
            uploadData.screenIndex = inScreenIndex;
            this.savePresenterToScreenIndexCompleteCb = savePresenterToScreenIndexCompleteCb;
            this.savePresenterErrorCb = savePresenterErrorCb;
            webHelper.SetContentRoomPresenterDataScreensRequest(uploadData, OnSaveCurrentPresenterToScreenIndexResult, OnSaveCurrentPresenterResultError, isImmediately);
        }

        private void OnSaveCurrentPresenterResult(PrenseterAndWebViewOwnerData data) {
            Debug.Log("[VRMeetingMultiplayerManager][OnSaveCurrentPresenterResult] success presenterId: " + data.presenterId + " lastUpdateTime: " + data.lastUpdateTime + " currentTime: " + data.currentTime);
            EventBus.TriggerEvent(new SavePresenterRequestCompleteEvent());
            // Clearing after the call makes each completion callback run at most once; a later
            // answer finds null and only raises the event.
            if (savePresenterCompleteCb != null) {
                savePresenterCompleteCb();
                savePresenterCompleteCb = null;
            }
        }

        /// <summary>
        /// The stored callback receives data.screenIndex from the answer, not the index that was
        /// passed to the save.
        /// </summary>
        private void OnSaveCurrentPresenterToScreenIndexResult(PrenseterAndWebViewOwnerData data) {
            Debug.Log("[VRMeetingMultiplayerManager][OnSaveCurrentPresenterToScreenIndexResult] success presenterId: " + data.presenterId + " lastUpdateTime: " + data.lastUpdateTime + " currentTime: " + data.currentTime + ", screen index : " + data.screenIndex);
            EventBus.TriggerEvent(new SavePresenterRequestCompleteEvent());
            if (savePresenterToScreenIndexCompleteCb != null) {
                savePresenterToScreenIndexCompleteCb(data.screenIndex);
                savePresenterToScreenIndexCompleteCb = null;
            }
        }

        /// <summary>
        /// Serves both presenter save paths and clears only the shared error callback; any pending
        /// completion callback stays stored.
        /// </summary>
        private void OnSaveCurrentPresenterResultError(string data) {
            Debug.LogError("[VRMeetingMultiplayerManager][OnSaveCurrentPresenterResultError] ret: " + data);
            EventBus.TriggerEvent(new SavePresenterRequestErrorEvent());
            if (savePresenterErrorCb != null) {
                savePresenterErrorCb(data);
                savePresenterErrorCb = null;
            }
        }

        /// <summary>
        /// Does nothing, without logging, when SessionData or its CurrentFileRoomData is null.
        /// Otherwise the answer arrives in OnGetCurrentPresenterStateResult or in the error
        /// handler, which only logs.
        /// </summary>
        public void GetCurrentPresenterState() {
            var dummyData = VRMeetingDataManager.instance.SessionData;
            if (dummyData != null &&
                VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null) {
                VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();

                RetrieveContentRoomData retriveData = new RetrieveContentRoomData();
                retriveData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                retriveData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

                webHelper.GetContentRoomPresenterDataRequest(retriveData, OnGetCurrentPresenterStateResult, OnGetCurrentPresenterStateResultError);
            }
        }

        /// <summary>
        /// inScreenIndex defaults to 0. The answer is a set of screens handled by
        /// OnGetCurrentPresentersStateResult, which raises one event per screen.
        /// </summary>
        public void GetCurrentPresenterStateScreens(int inScreenIndex = 0) {
            var dummyData = VRMeetingDataManager.instance.SessionData;
            if (dummyData != null &&
                VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null) {
                VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();

                RetrieveContentRoomDataScreens retriveData = new RetrieveContentRoomDataScreens();
                retriveData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                retriveData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                retriveData.screenIndex = inScreenIndex;
                webHelper.GetContentRoomPresenterDataScreensRequest(retriveData, OnGetCurrentPresentersStateResult, OnGetCurrentPresenterStateResultError);
            }
        }

        private void OnGetCurrentPresenterStateResult(PrenseterAndWebViewOwnerData data) {
            Debug.Log("[VRMeetingMultiplayerManager][OnGetCurrentPresenterStateResult] success presenterId: " + data.presenterId + " webViewOwnerId: " + data.webViewOwnerId + " lastUpdateTime: " + data.lastUpdateTime + " currentTime: " + data.currentTime);
            // A single-screen answer becomes one SetBigScreenPresenterEvent that carries the whole
            // data object.
            EventBus.TriggerEvent(new SetBigScreenPresenterEvent(data));
        }

        private void OnGetCurrentPresentersStateResult(PrenseterAndWebViewOwnerDatas data) {

            Debug.Log("[VRMeetingMultiplayerManager][OnGetCurrentPresentersStateResult] screen count : " + data.screens.Length);
            // An empty screens array is replaced by three entries built from the room token, empty
            // strings and false. The loop counter passes 1, 2 and 3 as the first constructor
            // argument and 0, 1 and 2 as the seventh, so three events follow.
            if (data.screens.Length == 0) {
                Debug.LogError("[VRMeetingMultiplayerManager][OnGetCurrentPresentersStateResult] No screen data, help to create empty data");
                List<PrenseterAndWebViewOwnerData> datas = new List<PrenseterAndWebViewOwnerData>();
                for (int i = 0; i < 3; i++) {
                    PrenseterAndWebViewOwnerData emptyData = new PrenseterAndWebViewOwnerData(i + 1, VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token, "", "", "", "", i, false);
                    datas.Add(emptyData);
                }
                data.screens = datas.ToArray();
            }

            // Raises one SetBigScreenPresenterEvent per screen, in array order.
            for (int i = 0; i < data.screens.Length; i++) {
                EventBus.TriggerEvent(new SetBigScreenPresenterEvent(data.screens[i]));
            }
        }

        private void OnGetCurrentPresenterStateResultError(string inStr) {
            Debug.LogError("[VRMeetingMultiplayerManager::OnGetCurrentPresenterStateResultError] Error: " + inStr);
        }

        #endregion



        #region SaveCurrentPresentationState

        /// <summary>
        /// 保存 PPT 當前播到哪一頁  
        /// </summary>
        /// <param name="fileId">檔案的 ID</param>
        /// <param name="page">當前的頁數</param>
        public void SaveCurrentPresentationState(string fileId, string underFolder, int page) {

            // Stores the local user's profile id as owner. Sends through
            // SetContentRoomDataRequest, whose data GetCurrentPresentationStateRtsp later reads
            // back and parses as an RTSP state.
            Debug.Log("[VRMeetingMultiplayerManager][SaveCurrentPresentationState] Save file: " + fileId + ", under folder: " + underFolder + ", page: " + page);
            VRMeetingCurrentPresentationState vrMeetingCurrentPresentationState = new VRMeetingCurrentPresentationState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, fileId, underFolder, page);

            VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();
            var data = new UpdateContentRoomData();
            data.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            data.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            data.data = vrMeetingCurrentPresentationState.ToJsonString();
            webHelper.SetContentRoomDataRequest(data, OnSaveCurrentPresentationStateResult, OnSaveCurrentPresentationStateResultError);
        }

        /// <summary>
        /// Uses the same pattern as the page save, with a URL in place of a page.
        /// OnGetCurrentPresentationStateResult reads owner id, file id, folder and URL back from
        /// this JSON.
        /// </summary>
        public void SaveCurrentPresentationRtspState(string inFile, string inUnderFolder, string inUrl) {
            Debug.Log("[VRMeetingMultiplayerManager][SaveCurrentPresentationRtspState] Save file: " + inFile + ", under folder : " + inUnderFolder + ", url: " + inUrl);
            VRMeetingCurrentPresentationRtspState vrMeetingCurrentPresentationRtspState = new VRMeetingCurrentPresentationRtspState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, inFile, inUnderFolder, inUrl);
            VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();
            var data = new UpdateContentRoomData();
            data.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            data.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            data.data = vrMeetingCurrentPresentationRtspState.ToJsonString();
            webHelper.SetContentRoomDataRequest(data, OnSaveCurrentPresentationStateResult, OnSaveCurrentPresentationStateResultError);
        }

        public void SaveCurrentPresentationHlsState(string inFile, int inPageIndex) {
            Debug.Log("[VRMeetingMultiplayerManager::SaveCurrentPresentationHlsState] Save file: " + inFile);
        }

        /// <summary>
        /// Sends an empty data string through the same request. When a later read gets empty data
        /// back, OnGetCurrentPresentationStateResult raises VRMeetingMultiplayerClosePptEvent.
        /// immediatelyRequest is forwarded, while the two saves above send without it.
        /// </summary>
        public void CleanCurrentPresentationState(bool immediatelyRequest = false) {
            VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();
            var data = new UpdateContentRoomData();
            data.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            data.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            data.data = string.Empty;
            webHelper.SetContentRoomDataRequest(data, OnSaveCurrentPresentationStateResult, OnSaveCurrentPresentationStateResultError, immediatelyRequest);
        }

        /// <summary>
        /// Handles results of both the saves and the clean; it only logs, with no event and no
        /// caller callback.
        /// </summary>
        void OnSaveCurrentPresentationStateResult(RequestRoomDataEvent inData) {
            Debug.Log("[VRMeetingMultiplayerManager][OnSaveCurrentPresentationStateResult] success: " + inData.success + ", Data: " + inData.data + ", reason: " + inData.error);
        }

        void OnSaveCurrentPresentationStateResultError(string inData) {
            Debug.Log("[VRMeetingMultiplayerManager][OnSaveCurrentPresentationStateResultError] ret: " + inData);
        }

        #endregion

        #region Save WebView Presenter
        /// <summary>
        /// Unlike the presenter saves, no request event is raised before sending. On success,
        /// SaveWebViewPresenterStateEvent carries the owner id and name taken from the answer, not
        /// from the arguments.
        /// </summary>
        public void SaveCurrentWebViewPresenterState(string webviewOwnerId, string webviewOwnerName, bool isImmediately = false, CallbackDefs.VoidDelegate saveWebViewPresenterCompleteCb = null, CallbackDefs.StringDelegate saveWebViewPresenterErrorCb = null) {

            Debug.Log("[VRMeetingMultiplayerManager][SaveCurrentWebViewPresenterState] ownerId: " + webviewOwnerId + ", ownerName: " + webviewOwnerName);

            VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();

            UpdateContentRoomPresenterData uploadData = new UpdateContentRoomPresenterData();
            uploadData.version = Version.GetFullVersion();
            uploadData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            uploadData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            uploadData.webViewOwnerId = webviewOwnerId;
            uploadData.webViewOwnerName = webviewOwnerName;
            // Follows the same one-pending-callback rule as the presenter saves: a new call
            // replaces callbacks that have not fired yet.
            this.saveWebViewPresenterCompleteCb = saveWebViewPresenterCompleteCb;
            this.saveWebViewPresenterErrorCb = saveWebViewPresenterErrorCb;
            webHelper.SetContentRoomWebOwnerDataRequest(uploadData, OnSaveCurrentWebViewPresenterStateResult, OnSaveCurrentWebViewPresenterStateError, isImmediately);
        }

        private void OnSaveCurrentWebViewPresenterStateResult(PrenseterAndWebViewOwnerData data) {
            Debug.Log("[VRMeetingMultiplayerManager][SaveCurrentWebViewPresenterStateResult]");

            EventBus.TriggerEvent(new SaveWebViewPresenterStateEvent(data.webViewOwnerId, data.webViewOwnerName));
            if (saveWebViewPresenterCompleteCb != null) {
                saveWebViewPresenterCompleteCb();
                saveWebViewPresenterCompleteCb = null;
            }
        }

        /// <summary>
        /// Logs with Debug.Log rather than LogError and raises no event; only the stored error
        /// callback, if any, runs once.
        /// </summary>
        private void OnSaveCurrentWebViewPresenterStateError(string inStr) {
            Debug.Log("[VRMeetingMultiplayerManager][SaveCurrentWebViewPresenterStateError]" + inStr);
            if (saveWebViewPresenterErrorCb != null) {
                saveWebViewPresenterErrorCb(inStr);
                saveWebViewPresenterErrorCb = null;
            }
        }

        /// <summary>
        /// Clears the owner by sending an empty id and name with no version field. Success raises
        /// ClearWebViewPresenterStateEvent and leaves the caller callback fields untouched.
        /// </summary>
        public void CleanCurrentWebViewPresenterState(bool immediatelyRequest = false) {
            VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();

            UpdateContentRoomPresenterData uploadData = new UpdateContentRoomPresenterData();
            uploadData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            uploadData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            uploadData.webViewOwnerId = string.Empty;
            uploadData.webViewOwnerName = string.Empty;
            webHelper.SetContentRoomWebOwnerDataRequest(uploadData, OnClearWebViewPresenterStateResult, OnClearWebViewPresernterStateError, immediatelyRequest);
        }

        private void OnClearWebViewPresenterStateResult(PrenseterAndWebViewOwnerData data) {
            Debug.Log("[VRMeetingMultiplayerManager][OnSetWebViewOwnerComplete]");
            EventBus.TriggerEvent(new ClearWebViewPresenterStateEvent());
        }

        private void OnClearWebViewPresernterStateError(string inStr) {
            Debug.Log("[VRMeetingMultiplayerManager][OnClearWebViewPresernterStateError]" + inStr);
        }
        #endregion

        #region GetCurrentPresentationState

        /// <summary>
        /// Logs an error instead of sending when session data is missing. The answer is a raw
        /// string that OnGetCurrentPresentationStateResultHls parses.
        /// </summary>
        public void GetCurrentPresentationStateHls() {
            var dummyData = VRMeetingDataManager.instance.SessionData;
            if (dummyData != null &&
                VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null) {
                VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();

                RetrieveContentRoomData retriveData = new RetrieveContentRoomData();
                retriveData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                retriveData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

                webHelper.GetPptHlsStatus(retriveData, OnGetCurrentPresentationStateResultHls, OnGetCurrentPresentationStateResultHlsError);
            } else {
                Debug.LogError("[VRMeetingMultiplayerManager::GetCurrentPresentationStateHls] Session data is null");
            }
        }

        /// <summary>
        /// Has three outcomes. A string that parses into PptHlsData is post-processed and then
        /// announced in PlayPptHlsEvent, so listeners get the processed data. A string that throws
        /// while parsing or yields null, and a null or empty string, each raise
        /// VRMeetingMultiplayerClosePptEvent with "RoomState".
        /// </summary>
        void OnGetCurrentPresentationStateResultHls(string inStr) {
            if (!string.IsNullOrEmpty(inStr)) {
                PptHlsData pptHlsData = null;
                try {
                    pptHlsData = JsonUtility.FromJson<PptHlsData>(inStr);
                } catch (Exception) {
                    pptHlsData = null;
                }

                if (pptHlsData != null) {
                    pptHlsData.PostProcess();
                    EventBus.TriggerEvent(new PlayPptHlsEvent(pptHlsData));
                }
                else {
                    Debug.Log("[VRMeetingMultiplayerManager::OnGetCurrentPresentationStateResultHls] The data is invalid, raw string: " + inStr);
                    EventBus.TriggerEvent(new VRMeetingMultiplayerClosePptEvent("RoomState"));
                }
            }
            else {
                Debug.Log("[VRMeetingMultiplayerManager::OnGetCurrentPresentationStateResultHls] Return string is empty");
                EventBus.TriggerEvent(new VRMeetingMultiplayerClosePptEvent("RoomState"));
            }
        }

        void OnGetCurrentPresentationStateResultHlsError(string inStr) {
            Debug.LogError("[VRMeetingMultiplayerManager::OnGetCurrentPresentationStateResultHlsError] Error: " + inStr);
        }

        public void GetCurrentPresentationStateHlsWithScreenIdx(int screenIndex) {
            var dummyData = VRMeetingDataManager.instance.SessionData;
            if (dummyData != null &&
                VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null) {
                VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();

                RetrieveContentRoomDataScreens retriveData = new RetrieveContentRoomDataScreens();
                retriveData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                retriveData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                retriveData.screenIndex = screenIndex;

                // Errors reuse the single-screen HLS error handler, which only logs.
                webHelper.GetPptHlsStatusScreens(retriveData, OnGetCurrentPresentationStateHlsWithScreenIdxResult, OnGetCurrentPresentationStateResultHlsError);
            } else {
                Debug.LogError("[VRMeetingMultiplayerManager::GetCurrentPresentationStateHls] Session data is null");
            }
        }

        private void OnGetCurrentPresentationStateHlsWithScreenIdxResult(string inData) {
            Debug.Log("[VRMeetingMultiplayerManager][OnGetCurrentPresentationStateHlsWithScreenIdxResult] inData: " + inData);
            // A null or empty answer ends here with no event, unlike the single-screen handler,
            // which closes the PPT on empty input.
            if (string.IsNullOrEmpty(inData)) return;

            // The raw answer is placed as the value of a screens property before Newtonsoft
            // deserializes it. For example, "[{...},{...}]" becomes {"screens":[{...},{...}]} and
            // yields two PptHlsData entries.
            PptHlsDataForAllScreens screenDatas = JsonConvert.DeserializeObject<PptHlsDataForAllScreens>("{\"screens\":" + inData + "}");

            if (screenDatas.screens != null) {
                Debug.Log("[VRMeetingMultiplayerManager][OnGetCurrentPresentationStateHlsWithScreenIdxResult] screen length :" + screenDatas.screens.Length);
                // Each screen is post-processed and announced in its own PlayPptHlsEvent; a null
                // screens array raises nothing.
                for (int i = 0; i < screenDatas.screens.Length; i++) {
                    PptHlsData pptHlsData = screenDatas.screens[i];
                    pptHlsData.PostProcess();
                    EventBus.TriggerEvent(new PlayPptHlsEvent(pptHlsData));
                }
            }
        }

        /// <summary>
        /// Reads the content room data written by the presentation and RTSP saves. Missing session
        /// data skips the request without a log.
        /// </summary>
        public void GetCurrentPresentationStateRtsp() {
            var dummyData = VRMeetingDataManager.instance.SessionData;
            if (dummyData != null &&
                VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null) {
                VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();

                RetrieveContentRoomData retriveData = new RetrieveContentRoomData();
                retriveData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                retriveData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

                webHelper.GetContentRoomDataRequest(retriveData, OnGetCurrentPresentationStateResult, OnGetCurrentPresentationStateResultError);
            }
        }

        /// <summary>
        /// An answer with success false only logs. On success, non-empty data is parsed into a
        /// VRMeetingCurrentPresentationRtspState and announced as
        /// VRMeetingMultiplayerPlayPptSlideRtspEvent. Empty data, as CleanCurrentPresentationState
        /// sends, closes the PPT with "RoomState".
        /// </summary>
        void OnGetCurrentPresentationStateResult(RequestRoomDataEvent inData) {
            Debug.Log("[VRMeetingMultiplayerManager][OnGetCurrentPresentationStateResult] success: " + inData.success + ", Data: " + inData.data + ", reason: " + inData.error);
            if (inData.success) {
                if (!string.IsNullOrEmpty(inData.data)) {
                    VRMeetingCurrentPresentationRtspState vrMeetingCurrentPresentationState = new VRMeetingCurrentPresentationRtspState();
                    vrMeetingCurrentPresentationState.FromJson(inData.data);
                    EventBus.TriggerEvent(new VRMeetingMultiplayerPlayPptSlideRtspEvent(vrMeetingCurrentPresentationState.OwnerId, vrMeetingCurrentPresentationState.presentationFileId, vrMeetingCurrentPresentationState.presentationUnderFolder, vrMeetingCurrentPresentationState.presentationUrl));
                }
                else {
                    EventBus.TriggerEvent(new VRMeetingMultiplayerClosePptEvent("RoomState"));
                }
            }
        }

        void OnGetCurrentPresentationStateResultError(string inData) {
            Debug.Log("[VRMeetingMultiplayerManager][OnGetCurrentPresentationStateResultError] ret: " + inData);
        }

        #endregion

        #region Save Current PicState

        /// <summary>
        /// Picture state goes through SetContentRoomPicDataRequest, separate from the presentation
        /// requests, with the local user's profile id as owner. Like the other saves, it needs
        /// CurrentFileRoomData to be set. Results only log.
        /// </summary>
        public void SaveCurrentPicState(string fileId, string underFolder, FileBlobInfoData inBlobInfoData) {
            Debug.Log("[VRMeetingMultiplayerManager][SaveCurrentPicState] Save file: " + fileId);
            VRMeetingCurrentPicState vrMeetingCurrentPicState = new VRMeetingCurrentPicState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, fileId, underFolder, inBlobInfoData);

            VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();
            var data = new UpdateContentRoomData();
            data.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            data.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            data.data = vrMeetingCurrentPicState.ToJsonString();
            webHelper.SetContentRoomPicDataRequest(data, OnSaveCurrentPicStateResult, OnSaveCurrentPicStateResultError);
        }
        
        /// <summary>
        /// This screen-indexed variant uses UpdateContentRoomDataScreens; both picture saves share
        /// the same result handlers.
        /// </summary>
        public void SaveCurrentPicStateWithScreenIndex(int inScreenIndex, string fileId, string underFolder, FileBlobInfoData inBlobInfoData) {
            Debug.Log("[VRMeetingMultiplayerManager][SaveCurrentPicStateWithScreenIndex] Save file: " + fileId + ", inScreenIndex : " + inScreenIndex);
            VRMeetingCurrentPicState vrMeetingCurrentPicState = new VRMeetingCurrentPicState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, fileId, underFolder, inBlobInfoData);

            VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();
            var data = new UpdateContentRoomDataScreens();
            data.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            data.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            data.data = vrMeetingCurrentPicState.ToJsonString();
            data.screenIndex = inScreenIndex;
            webHelper.SetContentRoomPicDataScreensRequest(data, OnSaveCurrentPicStateResult, OnSaveCurrentPicStateResultError);
        }

        /// <summary>
        /// Reads the picture state of one screen and skips the request when session data is
        /// missing. Answers go to OnGetCurrentPicStateResult or OnGetCurrentPicStateResultError.
        /// </summary>
        public void GetCurrentPicFileStateWithScreenIndex(int inScreenIndex) {
            var dummyData = VRMeetingDataManager.instance.SessionData;
            if (dummyData != null &&
                VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null) {
                VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();

                RetrieveContentRoomDataScreens retriveData = new RetrieveContentRoomDataScreens();
                retriveData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                retriveData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                retriveData.screenIndex = inScreenIndex;

                webHelper.GetContentRoomPicDataScreensRequest(retriveData, OnGetCurrentPicStateResult, OnGetCurrentPicStateResultError);
            }
        }

        /// <summary>
        /// Empty data through the picture request clears the picture state. immediatelyRequest is
        /// forwarded here, while the picture saves above send without it.
        /// </summary>
        public void CleanCurrentPicFileState(bool immediatelyRequest = false) {
            Debug.Log("[VRMeetingMultiplayerManager][CleanCurrentPicFileState]");
            VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();
            var data = new UpdateContentRoomData();
            data.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            data.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            data.data = string.Empty;
            webHelper.SetContentRoomPicDataRequest(data, OnSaveCurrentPicStateResult, OnSaveCurrentPicStateResultError, immediatelyRequest);
        }

        /// <summary>
        /// The flag comes first and screenIndex defaults to 0, the reverse of the save variant,
        /// which takes the index first.
        /// </summary>
        public void CleanCurrentPicFileStateWithScreenIndex(bool immediatelyRequest = false, int screenIndex = 0) {
            Debug.Log("[VRMeetingMultiplayerManager][CleanCurrentPicFileStateWithScreenIndex]");
            VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();
            var data = new UpdateContentRoomDataScreens();
            data.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            data.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            data.data = string.Empty;
            data.screenIndex = screenIndex;
            webHelper.SetContentRoomPicDataScreensRequest(data, OnSaveCurrentPicStateResult, OnSaveCurrentPicStateResultError, immediatelyRequest);
        }


        void OnSaveCurrentPicStateResult(RequestRoomDataEvent inData) {
            Debug.Log("[VRMeetingMultiplayerManager][OnSaveCurrentPicStateResult] success: " + inData.success + ", Data: " + inData.data + ", reason: " + inData.error);
        }

        /// <summary>
        /// Picture errors log with LogError, while presentation save errors use Debug.Log; neither
        /// raises an event.
        /// </summary>
        void OnSaveCurrentPicStateResultError(string inData) {
            Debug.LogError("[VRMeetingMultiplayerManager][OnSaveCurrentPicStateResultError] ret: " + inData);
        }
        #endregion
    }
}
