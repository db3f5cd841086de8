/*
 * Stores shared-screen content state (pictures, RTSP and HLS movies, 3D models) as content-room
 * data on the web service and turns stored state back into local events. Save and Clean methods
 * build a state object stamped with the local user's profile id, serialize it to JSON and post it
 * under the current file room's id and token. Get methods fetch the stored state, and their
 * OnGet...Result callbacks parse it and raise play or close events on CommonComponent.EventBus.
 * For 3D models, a successful save also broadcasts a play message to all players, numbered by
 * GetSendMessageSerialNum. Every request reads
 * VRMeetingDataManager.instance.SessionData.CurrentFileRoomData, but only the Get methods check
 * that it is present first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

using Photon.Realtime;

//using VRMeeting.Events.AssetbundleLoaderEvents;
//using VRMeeting.Events.AvatarModelEvents;
//using VRMeeting.Events.InGameUiEvents;
//using VRMeeting.Events.ScriptableEvents;
using VRMeeting.Events.Multiplayer;
//using VRMeeting.Events.DocumentsEvents;
using VRMeeting.Events.UI;
using VRMeeting.Events.RoomDataEvents;
//using VRMeeting.Panel;
using VRMeeting.Data;

using CommonComponent;
//using CommonComponent.Network;
using CommonComponent.Multiplayer;

using VRMeeting.Session;

namespace VRMeeting.Multiplayer
{
    public partial class VRMeetingMultiplayerManager : MultiplayerManager
    {
        /// <summary>
        /// Restores picture content for every screen from one room-data response. A screen entry
        /// with no data raises a close event for that screen. An entry whose data holds a picture
        /// file id raises a play event with its blob locations and URLs.
        /// </summary>
        void OnGetCurrentPicStateResult(RequestRoomDataEvent inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnGetCurrentPicStateResult] success: " + inData.success + ", Data: " + inData.data + ", reason: " + inData.error);
            // On failure it returns without raising any event, so every screen keeps whatever it
            // is currently showing.
            if (inData.success == false)
            {
                Debug.LogError("[VRMeetingMultiplayerManager][OnGetCurrentPicStateResult] failed, early return");
                return;
            }

            // inData.data is a bare JSON array, and wrapping it as {"screens": ...} lets Json.NET
            // bind it to the screens array of PicFileDataForAllScreens. For example,
            // [{"screenIndex":1,"data":"..."}] becomes
            // {"screens":[{"screenIndex":1,"data":"..."}]}. Each entry's data is itself a JSON
            // string, which is parsed again below.
            PicFileDataForAllScreens tempDatas = JsonConvert.DeserializeObject<PicFileDataForAllScreens>("{\"screens\":" + inData.data + "}");
            if (tempDatas.screens != null)
            {
                Debug.Log("[VRMeetingMultiplayerManager][OnGetCurrentPicStateResult] screen length :" + tempDatas.screens.Length);
                for (int i = 0; i < tempDatas.screens.Length; i++)
                {
                    // An empty entry means the stored state for that screen holds no picture. The
                    // close event is tagged with the source "RoomState" and an empty string.
                    if (string.IsNullOrEmpty(tempDatas.screens[i].data))
                    {
                        // When an entry has no screenIndex, it falls back to screen 0. The play
                        // branch below uses the same rule.
                        int tempScreenIndex = 0;
                        if (tempDatas.screens[i].screenIndex.HasValue)
                        {
                            tempScreenIndex = tempDatas.screens[i].screenIndex.Value;
                        }
                        CommonComponent.EventBus.TriggerEvent(new VRMeetingMultiplayerClosePicEvent("RoomState", "", tempScreenIndex));
                    }
                    else
                    {
                        VRMeetingCurrentPicState tempState = new VRMeetingCurrentPicState();
                        tempState.FromJson(tempDatas.screens[i].data);
                        List<string> tempLocations = new List<string>();
                        List<string> tempUrls = new List<string>();
                        // The blob list is split into two parallel lists, where location j belongs
                        // with url j. With no blob list, both arrays passed on are empty rather
                        // than null.
                        if (tempState.PicBlobInfo.blobServiceURL != null)
                        {
                            for (int j = 0; j < tempState.PicBlobInfo.blobServiceURL.Length; j++)
                            {
                                tempLocations.Add(tempState.PicBlobInfo.blobServiceURL[j].location);
                                tempUrls.Add(tempState.PicBlobInfo.blobServiceURL[j].url);
                            }
                        }
                        // A parsed state without a picture file id raises neither a play nor a
                        // close event, so that screen is left unchanged.
                        if (string.IsNullOrEmpty(tempState.PicFileId) == false)
                        {
                            int tempScreenIndex = 0;
                            if (tempDatas.screens[i].screenIndex.HasValue)
                            {
                                tempScreenIndex = tempDatas.screens[i].screenIndex.Value;
                            }
                            CommonComponent.EventBus.TriggerEvent(new VRMeetingMultiplayerPlayPicFileEvent(tempScreenIndex, tempState.OwnerId, tempState.PicFileId, tempState.PicFileFolder, tempLocations.ToArray(), tempUrls.ToArray(), tempState.PicBlobInfo.cdnServiceURL));
                        }
                    }                    
                }
            }
            else
            {
                // Logs only. No close events are raised when the response has no screens array.
                Debug.LogError("[VRMeetingMultiplayerManager][OnGetCurrentPicStateResult] no screen datas");
            }
        }

        void OnGetCurrentPicStateResultError(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnGetCurrentPicStateResultError] ret: " + inData);
        }

        #region RtspRelated

        /// <summary>
        /// Saves one room-wide RTSP movie state, with no screen index, owned by the local user.
        /// This overwrites whatever state is stored for the room.
        /// </summary>
        public void SaveCurrentMovieFileRtspState(string inFile, string inUnderFolder, string inUrl)
        {
            Debug.Log("[VRMeetingMultiplayerManager][SaveCurrentMovieFileRtspState] Save file: " + inFile + ", under folder:" + inUnderFolder + ", url: " + inUrl);

            VRMeetingCurrentMovieFileRtspState tempState = new VRMeetingCurrentMovieFileRtspState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, inFile, inUnderFolder, inUrl);

            VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

            VRMeeting.Session.UpdateContentRoomData tempData = new VRMeeting.Session.UpdateContentRoomData();
            tempData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            tempData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            tempData.data = tempState.ToJsonString();
            // Uses the non-HLS movie endpoint, which GetCurrentMovieState reads back. Both
            // callbacks only log, so a failed save is not reported to the caller.
            tempHelper.SetContentRoomMovieDataRequest(tempData, new VrMeetingWebServiceHelper.AccessRoomDataRequestCb(OnSaveCurrentMovieFileStateResult), new CallbackDefs.StringDelegate(OnSaveCurrentMovieFileStateResultError));
        }

        /// <summary>
        /// Does nothing, and reports nothing, when there is no session or no current file room.
        /// </summary>
        public void GetCurrentMovieState()
        {
            if ((VRMeetingDataManager.instance.SessionData != null) && (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null))
            {
                VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

                VRMeeting.Session.RetrieveContentRoomData tempData = new VRMeeting.Session.RetrieveContentRoomData();
                tempData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                tempData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                tempHelper.GetContentRoomMovieDataRequest(tempData, new VrMeetingWebServiceHelper.AccessRoomDataRequestCb(OnGetCurrentMovieStateResult), new CallbackDefs.StringDelegate(OnGetCurrentMovieStateResultError));
            }
        }

        void OnGetCurrentMovieStateResult(RequestRoomDataEvent inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnGetCurrentMovieStateResult] success: " + inData.success + ", Data: " + inData.data + ", reason: " + inData.error);
            if (inData.success == true)
            {
                // Empty stored data closes the movie on screen 0, tagged with the source
                // "RoomState".
                if (string.IsNullOrEmpty(inData.data))
                {
                    CommonComponent.EventBus.TriggerEvent(new VRMeetingMultiplayerCloseMovEvent("RoomState", "", 0));
                }
                else
                {
                    VRMeetingCurrentMovieFileRtspState tempState = new VRMeetingCurrentMovieFileRtspState();
                    tempState.FromJson(inData.data);
                    // Both the URL and the file id are required. State written by
                    // CleanCurrentMovieFileRtspState has both empty, so it raises no event at all,
                    // neither play nor close.
                    if (string.IsNullOrEmpty(tempState.movieFileUrl) == false && string.IsNullOrEmpty(tempState.movieFileFileId) == false)
                    {
                        CommonComponent.EventBus.TriggerEvent(new VRMeetingMultiplayerPlayMovieFileEvent(tempState.OwnerId, tempState.movieFileFileId, tempState.movieFileUnderFolder, tempState.movieFileUrl));
                    }
                }
            }
        }

        void OnGetCurrentMovieStateResultError(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnGetCurrentMovieStateResultError] ret: " + inData);
        }

        /// <summary>
        /// Clears the room's RTSP movie by overwriting it with a state whose file, folder and URL
        /// are empty strings, not by deleting it. immediatelyRequest is passed through unchanged to
        /// SetContentRoomMovieDataRequest.
        /// </summary>
        public void CleanCurrentMovieFileRtspState(bool immediatelyRequest = false)
        {
            Debug.Log("[VRMeetingMultiplayerManager][CleanCurrentMovieFileRtspState]");

            VRMeetingCurrentMovieFileRtspState tempState = new VRMeetingCurrentMovieFileRtspState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, "", "", "");

            VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

            VRMeeting.Session.UpdateContentRoomData tempData = new VRMeeting.Session.UpdateContentRoomData();
            tempData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            tempData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            tempData.data = tempState.ToJsonString();
            // Shares the same log-only callbacks as SaveCurrentMovieFileRtspState.
            tempHelper.SetContentRoomMovieDataRequest(tempData, new VrMeetingWebServiceHelper.AccessRoomDataRequestCb(OnSaveCurrentMovieFileStateResult), new CallbackDefs.StringDelegate(OnSaveCurrentMovieFileStateResultError), immediatelyRequest);
        }

        void OnSaveCurrentMovieFileStateResult(RequestRoomDataEvent inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnSaveCurrentMovieFileStateResult] success: " + inData.success + ", Data: " + inData.data);
        }

        void OnSaveCurrentMovieFileStateResultError(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnSaveCurrentMovieFileStateResultError] ret: " + inData);
        }
        #endregion

        #region HlsRelated
        /// <summary>
        /// Saves a single room-wide HLS movie state. The second constructor argument, which the
        /// screen-index variants fill with a screen index, is fixed at 0 here. The remaining fixed
        /// arguments are the same ones CleanCurrentMovieFileHlsState uses.
        /// </summary>
        public void SaveCurrentMovieFileHlsState(string inFile, string inUnderFolder, string inHlsFilePath, string inUrl)
        {
            Debug.Log("[VRMeetingMultiplayerManager::SaveCurrentMovieFileHlsState] file: " + inFile + ", under folder : " + inUnderFolder + ", path:" + inHlsFilePath + ", url: " + inUrl);

            VRMeetingCurrentMovieFileHlsState tempState = new VRMeetingCurrentMovieFileHlsState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, 0, inFile, inUnderFolder, inHlsFilePath, inUrl, 0, 0, true, 75);

            VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

            VRMeeting.Session.UpdateContentRoomData tempData = new VRMeeting.Session.UpdateContentRoomData();
            tempData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            tempData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            tempData.data = tempState.ToJsonString();
            tempHelper.SetContentRoomMovieHlsDataRequest(tempData, new VrMeetingWebServiceHelper.AccessRoomDataRequestCb(OnSaveCurrentMovieFileStateResult), new CallbackDefs.StringDelegate(OnSaveCurrentMovieFileStateResultError));
        }

        /// <summary>
        /// Per-screen version of the HLS save. The screen index is written both into the state and
        /// into the request's screenIndex, and the request goes through the Screens endpoint. The
        /// current play flag and volume are stored so readers can restore them.
        /// </summary>
        public void SaveCurrentMovieFileHlsStateWithScreenIndex(MovieHlsData movieHlsData, int inScreenIdx, bool isPlay, int nowVolume)
        {
            Debug.Log("[VRMeetingMultiplayerManager::SaveCurrentMovieFileHlsStateWithScreenIndex] file: " + movieHlsData.filename + ", under folder : " + movieHlsData.underFolder + ", path:" + movieHlsData.hlsFilePath + ", url: " + movieHlsData.GetHlsFullUrl() + ", screenIndex: " + inScreenIdx);

            VRMeetingCurrentMovieFileHlsState tempState = new VRMeetingCurrentMovieFileHlsState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, inScreenIdx, movieHlsData, isPlay, nowVolume);

            VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

            VRMeeting.Session.UpdateContentRoomDataScreens tempData = new VRMeeting.Session.UpdateContentRoomDataScreens();
            tempData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            tempData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            tempData.screenIndex = inScreenIdx;
            tempData.data = tempState.ToJsonString();
            // The callbacks shared with the RTSP save are used here, and they only log.
            tempHelper.SetContentRoomMovieHlsDataScreensRequest(tempData, new VrMeetingWebServiceHelper.AccessRoomDataRequestCb(OnSaveCurrentMovieFileStateResult), new CallbackDefs.StringDelegate(OnSaveCurrentMovieFileStateResultError));
        }

        /// <summary>
        /// Fetches room-wide HLS state. Like the per-screen fetch below, its result goes to
        /// OnGetCurrentMovieHlsStateResult, so both responses are parsed the same way.
        /// </summary>
        public void GetCurrentMovieHlsState()
        {
            if ((VRMeetingDataManager.instance.SessionData != null) && (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null))
            {
                VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

                VRMeeting.Session.RetrieveContentRoomData tempData = new VRMeeting.Session.RetrieveContentRoomData();
                tempData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                tempData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                tempHelper.GetContentRoomMovieHlsDataRequest(tempData, new VrMeetingWebServiceHelper.AccessRoomDataRequestCb(OnGetCurrentMovieHlsStateResult), new CallbackDefs.StringDelegate(OnGetCurrentMovieHlsStateResultError));
            }
        }

        /// <summary>
        /// Fetches the HLS state for a single screen index. Nothing is sent when there is no
        /// session or no current file room.
        /// </summary>
        public void GetCurrentMovieHlsStateWithScreenIndex(int inScreenIndex)
        {
            if ((VRMeetingDataManager.instance.SessionData != null) && (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null))
            {
                VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

                VRMeeting.Session.RetrieveContentRoomDataScreens tempData = new VRMeeting.Session.RetrieveContentRoomDataScreens();
                tempData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                tempData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                tempData.screenIndex = inScreenIndex;
                tempHelper.GetContentRoomMovieHlsDataScreensRequest(tempData, new VrMeetingWebServiceHelper.AccessRoomDataRequestCb(OnGetCurrentMovieHlsStateResult), new CallbackDefs.StringDelegate(OnGetCurrentMovieHlsStateResultError));
            }
        }

        void OnGetCurrentMovieHlsStateResult(RequestRoomDataEvent inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager::OnGetCurrentMovieHlsStateResult] success: " + inData.success + ", Data: " + inData.data + ", reason: " + inData.error + ", screenidx:" + inData.screenIndex);
            if (inData.success == true)
            {
                // Empty data always closes screen 0, whichever screen index was requested.
                if (string.IsNullOrEmpty(inData.data))
                {
                    CommonComponent.EventBus.TriggerEvent(new VRMeetingMultiplayerCloseMovEvent("RoomState", "", 0));
                }
                else
                {
                    // The same array wrapping as the picture result is applied here. Both the
                    // room-wide response and the per-screen response therefore have to be JSON
                    // arrays of screen entries.
                    MovFileDataForAllScreens tempDatas = JsonConvert.DeserializeObject<MovFileDataForAllScreens>("{\"screens\":" + inData.data + "}");
                    if (tempDatas.screens != null)
                    {
                        Debug.Log("[VRMeetingMultiplayerManager][OnGetCurrentMovieHlsStateResult] screen length :" + tempDatas.screens.Length);
                        for (int i = 0; i < tempDatas.screens.Length; i++)
                        {
                            VRMeetingCurrentMovieFileHlsState tempState = new VRMeetingCurrentMovieFileHlsState();
                            tempState.FromJson(tempDatas.screens[i].data);
                            // An entry needs both a URL and a file name. Entries written by the
                            // Clean methods hold empty strings, so they are skipped without
                            // raising a close event.
                            if ((string.IsNullOrEmpty(tempState.movieFileUrl) == false) && (string.IsNullOrEmpty(tempState.movieFileFilename) == false))
                            {
                                int tempScreenIndex = 0;
                                if (tempDatas.screens[i].screenIndex.HasValue)
                                {
                                    tempScreenIndex = (int)(tempDatas.screens[i].screenIndex.Value);
                                }
                                Debug.Log("[VRMeetingMultiplayerManager][OnGetCurrentMovieHlsStateResult] tempState:"+ tempState.ToJsonString());
                                // Play state, volume, current time and start time are restored
                                // from the stored state. The fixed false argument is passed as-is
                                // for every screen.
                                CommonComponent.EventBus.TriggerEvent(new VRMeetingMultiplayerPlayMovieFileHlsEvent(tempScreenIndex, tempState.OwnerId, tempState.movieFileFilename, tempState.movieFileUnderFolder, tempState.movieFilePath, tempState.movieFileUrl, false, tempState.isPlay, tempState.volume, tempState.currentTime, tempState.movieStartTime));
                            }
                            
                        }
                    }
                }
            }
        }

        void OnGetCurrentMovieHlsStateResultError(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager::OnGetCurrentMovieHlsStateResultError] ret: " + inData);
        }

        /// <summary>
        /// Clears the room-wide HLS state by saving a state with empty strings and the same fixed
        /// values that SaveCurrentMovieFileHlsState uses. The screen index is fixed at 0.
        /// </summary>
        public void CleanCurrentMovieFileHlsState(bool immediatelyRequest = false)
        {
            Debug.Log("[VRMeetingMultiplayerManager::CleanCurrentMovieFileHlsState]");

            VRMeetingCurrentMovieFileHlsState tempState = new VRMeetingCurrentMovieFileHlsState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, 0, "", "", "", "", 0, 0, true, 75);

            VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

            VRMeeting.Session.UpdateContentRoomData tempData = new VRMeeting.Session.UpdateContentRoomData();
            tempData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            tempData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            tempData.data = tempState.ToJsonString();
            // immediatelyRequest is passed through unchanged to SetContentRoomMovieHlsDataRequest.
            tempHelper.SetContentRoomMovieHlsDataRequest(tempData, new VrMeetingWebServiceHelper.AccessRoomDataRequestCb(OnSaveCurrentMovieFileStateResult), new CallbackDefs.StringDelegate(OnSaveCurrentMovieFileStateResultError), immediatelyRequest);
        }

        /// <summary>
        /// Clears a single screen's HLS state by saving empty strings under that screen index, both
        /// inside the state and on the request.
        /// </summary>
        public void CleanCurrentMovieFileHlsStateWithScreenIndex(int screenIndex, bool immediatelyRequest = false)
        {
            Debug.Log("[VRMeetingMultiplayerManager::CleanCurrentMovieFileHlsStateWithScreenIndex]");

            VRMeetingCurrentMovieFileHlsState tempState = new VRMeetingCurrentMovieFileHlsState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, screenIndex, "", "", "", "", 0, 0, true, 75);

            VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

            VRMeeting.Session.UpdateContentRoomDataScreens tempData = new VRMeeting.Session.UpdateContentRoomDataScreens();
            tempData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            tempData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            tempData.screenIndex = screenIndex;
            tempData.data = tempState.ToJsonString();
            tempHelper.SetContentRoomMovieHlsDataScreensRequest(tempData, new VrMeetingWebServiceHelper.AccessRoomDataRequestCb(OnSaveCurrentMovieFileStateResult), new CallbackDefs.StringDelegate(OnSaveCurrentMovieFileStateResultError), immediatelyRequest);
        }



        void OnSaveCurrentMovieFileHlsStateResult(RequestRoomDataEvent inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager::OnSaveCurrentMovieFileHlsStateResult] success: " + inData.success + ", Data: " + inData.data + ", screenIndex:" + inData.screenIndex);
        }

        void OnSaveCurrentMovieFileHlsStateResultError(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager::OnSaveCurrentMovieFileHlsStateResultError] ret: " + inData);
        }
        #endregion

        #region 3DModelRelated

        /// <summary>
        /// Saves one 3D model's state for the room. Which success callback runs depends on
        /// isOriginalModel, and both callbacks broadcast a play message after the save succeeds.
        /// The save and the broadcast therefore happen in that order, and nothing is broadcast when
        /// the request errors.
        /// </summary>
        public void SaveCurrent3DModelState(string assetBundleFileId, string underFolder, string modelIdInBundle, bool isOriginalModel, FileOpUiEvents.FileBlobInfoData inBlobData, Vector3 modelPosition)
        {
            Debug.Log("[VRMeetingMultiplayerManager][SaveCurrent3DModelState] Save assetBundleFileId: " + assetBundleFileId + ", folder : " + underFolder + ", modelIdInBundle: " + modelIdInBundle);

            VRMeeting3DModelState tempState = new VRMeeting3DModelState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, assetBundleFileId, underFolder, modelIdInBundle, isOriginalModel, inBlobData, modelPosition);

            VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

            VRMeeting.Session.UpdateContentRoomData tempData = new VRMeeting.Session.UpdateContentRoomData();
            tempData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            tempData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            tempData.data = tempState.ToJsonString();
            // The two branches differ only in their success callback. Each callback sets the
            // isOriginalModel flag of the broadcast to true or false.
            if (isOriginalModel)
                tempHelper.SetContentRoomModelDataRequest(tempData, new VrMeetingWebServiceHelper.AccessRoomDataRequestCb(OnSendOriginal3DModelStateResult), new CallbackDefs.StringDelegate(OnSaveCurrent3DModelStateResultError));
            else
                tempHelper.SetContentRoomModelDataRequest(tempData, new VrMeetingWebServiceHelper.AccessRoomDataRequestCb(OnSend3DModelStateResult), new CallbackDefs.StringDelegate(OnSaveCurrent3DModelStateResultError));
        }

        /// <summary>
        /// Broadcasts a play-model message immediately, without saving any state. It uses the same
        /// message id that CreateMessageRoutes maps to OnReceivePlay3DModelMessage, and each call
        /// uses up one serial number.
        /// </summary>
        public void SendPlay3DModelMessage(string fileId, string underFolder, string objectName, bool isOriginalModel, string[] inAreaKeys, string[] inBlobUrls)
        {
            VRMeetingMultiplayerPlay3DModelMessage tempMessage = new VRMeetingMultiplayerPlay3DModelMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), fileId, underFolder, objectName, isOriginalModel, inAreaKeys, inBlobUrls);

            Debug.Log("[VRMeetingMultiplayerManager][SendPlay3DModelMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + tempMessage.serialNum + ", file id: " + fileId + ", under folder: " + underFolder);

            MessageInfo tempInfo = new MessageInfo(NetworkTargets.ALL, (int)EMULTIPLAYER_MESSAGE_TYPE.MSG_VRMODEL_PLAY_MODEL, SerializationHelper<VRMeetingMultiplayerPlay3DModelMessage>.SerializeToBytes(tempMessage));
            SendMessage(tempInfo);
        }

        /// <summary>
        /// Builds the broadcast from the state the server returned, not from the arguments of the
        /// save. AssetBundleFileId is passed both as the file id and as the object name, and the
        /// message is marked as the original model.
        /// </summary>
        void OnSendOriginal3DModelStateResult(RequestRoomDataEvent inData)
        {
            VRMeeting3DModelState tempState = new VRMeeting3DModelState();
            tempState.FromJson(inData.data);
            string[] tempLocations = null;
            string[] tempUrls = null;
            // The location and URL arrays stay null when there is no blob info, and they are
            // passed into the message as null.
            if ((tempState.AssetBundleBlobInfo != null) && (tempState.AssetBundleBlobInfo.blobServiceURL != null))
            {
                tempLocations = new string[tempState.AssetBundleBlobInfo.blobServiceURL.Length];
                tempUrls = new string[tempState.AssetBundleBlobInfo.blobServiceURL.Length];
                for (int i = 0; i < tempState.AssetBundleBlobInfo.blobServiceURL.Length; i++)
                {
                    tempLocations[i] = tempState.AssetBundleBlobInfo.blobServiceURL[i].location;
                    tempUrls[i] = tempState.AssetBundleBlobInfo.blobServiceURL[i].url;
                }
            }
            // Each success uses up a new serial number from GetSendMessageSerialNum.
            VRMeetingMultiplayerPlay3DModelMessage tempMessage = new VRMeetingMultiplayerPlay3DModelMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), tempState.AssetBundleFileId, tempState.AssetBundleFileFolder, tempState.AssetBundleFileId, true, tempLocations, tempUrls);
            Debug.Log("[VRMeetingMultiplayerManager][SendPlayOriginal3DModelMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + tempMessage.serialNum + ", file id: " + tempState.AssetBundleFileId + ", under folder: " + tempState.AssetBundleFileFolder);

            MessageInfo tempInfo = new MessageInfo(NetworkTargets.ALL, (int)EMULTIPLAYER_MESSAGE_TYPE.MSG_VRMODEL_PLAY_MODEL, SerializationHelper<VRMeetingMultiplayerPlay3DModelMessage>.SerializeToBytes(tempMessage));
            SendMessage(tempInfo);
        }

        /// <summary>
        /// Same as OnSendOriginal3DModelStateResult, except that the broadcast is marked as not the
        /// original model.
        /// </summary>
        void OnSend3DModelStateResult(RequestRoomDataEvent inData)
        {
            VRMeeting3DModelState tempState = new VRMeeting3DModelState();
            tempState.FromJson(inData.data);
            string[] tempLocations = null;
            string[] tempUrls = null;
            if ((tempState.AssetBundleBlobInfo != null) && (tempState.AssetBundleBlobInfo.blobServiceURL != null))
            {
                tempLocations = new string[tempState.AssetBundleBlobInfo.blobServiceURL.Length];
                tempUrls = new string[tempState.AssetBundleBlobInfo.blobServiceURL.Length];
                for (int i = 0; i < tempState.AssetBundleBlobInfo.blobServiceURL.Length; i++)
                {
                    tempLocations[i] = tempState.AssetBundleBlobInfo.blobServiceURL[i].location;
                    tempUrls[i] = tempState.AssetBundleBlobInfo.blobServiceURL[i].url;
                }
            }
            VRMeetingMultiplayerPlay3DModelMessage tempMessage = new VRMeetingMultiplayerPlay3DModelMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), tempState.AssetBundleFileId, tempState.AssetBundleFileFolder, tempState.AssetBundleFileId, false, tempLocations, tempUrls);
            Debug.Log("[VRMeetingMultiplayerManager][SendPlay3DModelMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + tempMessage.serialNum + ", file id: " + tempState.AssetBundleFileId + ", under folder: " + tempState.AssetBundleFileFolder);

            MessageInfo tempInfo = new MessageInfo(NetworkTargets.ALL, (int)EMULTIPLAYER_MESSAGE_TYPE.MSG_VRMODEL_PLAY_MODEL, SerializationHelper<VRMeetingMultiplayerPlay3DModelMessage>.SerializeToBytes(tempMessage));
            SendMessage(tempInfo);
        }

        void OnSaveCurrent3DModelStateResult(RequestRoomDataEvent inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnSaveCurrent3DModelStateResult] success: " + inData.success + ", Data: " + inData.data + ", reason: " + inData.error);
        }

        void OnSaveCurrent3DModelStateResultError(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnSaveCurrent3DModelStateResultError] ret: " + inData);
        }

        /// <summary>
        /// Fetches every stored 3D model for the room. Its callbacks take raw strings, so the
        /// response envelope is parsed inside OnGetMuntiple3DModelStatesResult.
        /// </summary>
        void GetMutiple3DModelStates()
        {
            if ((VRMeetingDataManager.instance.SessionData != null) && (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null))
            {
                VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

                VRMeeting.Session.RetrieveContentRoomData tempData = new VRMeeting.Session.RetrieveContentRoomData();
                tempData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                tempData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                tempHelper.GetContentRoomMultipleModelDataRequest(tempData, new CallbackDefs.StringDelegate(OnGetMuntiple3DModelStatesResult), new CallbackDefs.StringDelegate(OnGetMuntiple3DModelStatesResultError));
            }
        }

        void OnGetMuntiple3DModelStatesResult(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnGetMuntiple3DModelStatesResult] inData: " + inData);
            // The response is parsed in two stages: JsonUtility reads the envelope, then
            // JSONObject parses the envelope's data string and takes its "models" field.
            RequestRoomDataEvent tempEvent = JsonUtility.FromJson<RequestRoomDataEvent>(inData);
            JSONObject tempList = new JSONObject(tempEvent.data).GetField("models");

            if (tempEvent.success == true)
            {
                List<VRMeeting.Session.UpdateContentRoomDataCoOwnerIds> tempCoOwnerIds = new List<VRMeeting.Session.UpdateContentRoomDataCoOwnerIds>();
                foreach (JSONObject tempModelObj in tempList.list)
                {
                    VRMeeting.Session.UpdateContentRoomDataCoOwnerIds tempModelData = JsonUtility.FromJson<VRMeeting.Session.UpdateContentRoomDataCoOwnerIds>(tempModelObj.ToString());
                    // A model with a nonzero id and empty data is removed on the server and left
                    // out of the list. Models with id 0 are kept even when their data is empty.
                    // For example, models [{id:5,data:""},{id:0,data:""},{id:7,data:"{...}"}]
                    // force-removes 5 and keeps 0 and 7.
                    if (tempModelData.id != 0 && string.IsNullOrEmpty(tempModelData.data))
                    {
                        Debug.Log("Force Remove null data, id=" + tempModelData.id);
                        ForceRemove3DModel(tempModelData.id);
                    }
                    else
                    {
                        tempCoOwnerIds.Add(tempModelData);
                    }
                }                

                // The closed-model update is raised with the kept list before any play event.
                // Listeners therefore receive the full surviving set first, and then one play
                // event per model.
                CommonComponent.EventBus.TriggerEvent(new VRMeetingMultiplayerUpdateClosed3DModelEvent(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, tempCoOwnerIds));

                foreach (var coOwnerId in tempCoOwnerIds)
                {
                    VRMeeting3DModelState tempState = new VRMeeting3DModelState();
                    tempState.FromJson(coOwnerId.data);
                    Debug.LogError("VRMeeting3DModelState model id=" + coOwnerId.id + " file: " + tempState.AssetBundleFileId + " isPublishedByRoomCreator: " + coOwnerId.isPublishedByRoomCreator);

                    // When the model was published by the room creator and the signed-in account
                    // is that creator, the local state's owner is rewritten to this user.
                    // Update3DModelOwnerId is then called with the model's existing co-owner ids.
                    if (coOwnerId.isPublishedByRoomCreator 
                        && CommonComponent.SocialManager.instance.IsSignInAccount(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.creator))
                    {
                        tempState.OwnerId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
                        Update3DModelOwnerId(coOwnerId.id, coOwnerId.coOwnerIds);
                    }

                    Debug.Log("[VRMeetingMultiplayerManager][OnGetMuntiple3DModelStatesResult] TriggerPlay3DModelEvent() id=" + coOwnerId.id + " coOwnerIds: " + coOwnerId.coOwnerIds + " file: " + tempState.AssetBundleFileId);
                    // Every kept model raises a play event with its server id, co-owner ids and
                    // creator flag, including models whose ownership was rewritten just above.
                    TriggerPlay3DModelEvent(tempState, coOwnerId.id, coOwnerId.coOwnerIds, coOwnerId.isPublishedByRoomCreator);
                }
            }
            else
            {
                Debug.LogError("[VRMeetingMultiplayerManager][OnGetMuntiple3DModelStatesResult] RequestRoomDataEvent.success" + tempEvent.success);
            }
        }

        void OnGetMuntiple3DModelStatesResultError(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnGetMuntiple3DModelStatesResultError] ret: " + inData);
        }

        /// <summary>
        /// Asks the server to delete one stored model by id, within the current file room. The
        /// result callbacks only log, and no local event is raised.
        /// </summary>
        public void ForceRemove3DModel(long id)
        {
            VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

            UpdateOrRemoveContentRoomModelInput tempData = new UpdateOrRemoveContentRoomModelInput();
            tempData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            tempData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            tempData.id = id;
            tempHelper.ForceRemoveContentRoomMultipleModelDataRequest(tempData, new CallbackDefs.StringDelegate(OnForceRemove3DModelResult), new CallbackDefs.StringDelegate(OnForceRemove3DModelResultError));
        }

        void OnForceRemove3DModelResult(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnForceRemove3DModelResult] ret: " + inData);
        }

        void OnForceRemove3DModelResultError(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnForceRemove3DModelResultError] ret: " + inData);
        }


        #endregion

    }
}
