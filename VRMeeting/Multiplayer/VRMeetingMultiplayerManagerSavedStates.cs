/*
 * Keeps a meeting room's shared content in step through two channels. Web-service requests store
 * or fetch room state: 3D model ownership and transforms, public notes, PDF screens and 3D
 * drawing. Peer messages carry web-view sharing and high-five checks. Requests copy roomId and
 * token from the session's CurrentFileRoomData into a request object, and their result callbacks
 * update session data or publish an EventBus event. Model playback first filters asset bundle URLs
 * down to those that fit the running platform, then raises the play event. Saving notes keeps its
 * completion callback in the saveNoteComplete field, so only one save callback is pending at a
 * time.
 */
using CommonComponent;
using CommonComponent.Multiplayer;
using System;
using UnityEngine;
//using VRMeeting.Attendee.Teleport;
//using VRMeeting.Attendee.WebPanelControl;
using VRMeeting.Data;
using VRMeeting.Events;
using VRMeeting.Events.Draw3D;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.RoomDataEvents;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
//using VRMeeting.Party;
//using VRMeeting.PartyCommunication.CommunicationData;
using VRMeeting.Session;
using VRMeeting.UI;
using static UnityEngine.UI.Dropdown;
//using VRMeeting.UserSetting;

namespace VRMeeting.Multiplayer
{
    public partial class VRMeetingMultiplayerManager : MultiplayerManager
    {
        /// <summary>
        /// Stores a new transform for model id on the room server through
        /// UpdateContentRoomMultipleModelDataRequest. The state records the local user as owner and
        /// carries the given position, rotation and scale, and inCoOwnerId goes into coOwnerIds
        /// unchanged. Nothing is sent to peers here.
        /// </summary>
        public void Update3DModelTransform(long id, Vector3 position, Quaternion rotation, Vector3 scale, string inCoOwnerId) //
        {
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            UpdateContentRoomDataCoOwnerIds sendData = new UpdateContentRoomDataCoOwnerIds();
            sendData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            sendData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            sendData.id = id;
            sendData.coOwnerIds = inCoOwnerId;

            // The fifth and sixth flags are false and true. The co-owner and owner updates below
            // pass false for both, so among these requests only this one sets the second flag.
            VRMeeting3DModelState state = new VRMeeting3DModelState(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                string.Empty, string.Empty, string.Empty, false, true,
                position, rotation, scale, null);
            sendData.data = state.ToJsonString();
            helper.UpdateContentRoomMultipleModelDataRequest(sendData, OnUpdate3DModelTransformResult, OnUpdate3DModelTransformResultError);
        }

        /// <summary>
        /// Success and failure of the transform update are only logged. No event or retry follows,
        /// so callers learn nothing of the outcome.
        /// </summary>
        private void OnUpdate3DModelTransformResult(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnUpdate3DModelTransformResult] ret: " + inData);
        }

        private void OnUpdate3DModelTransformResultError(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnUpdate3DModelTransformResultError] ret: " + inData);
        }

        /// <summary>
        /// 发送网络请求先信息服务器改变模型owner
        /// </summary>
        /// <param name="inModelId">模型ID</param>
        /// <param name="inCoOwnerId">新owner用户ID</param>
        /// <param name="inCb">成功回调</param>
        /// <param name="inErrCb">失败回调</param>
        public void UpdateCoOwnerDataToServer(
            long inModelId,
            string inModelControlOwner,
            string inCoOwnerId,
            Vector3 position, 
            Quaternion rotation,
            Vector3 scale,
            CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            Debug.Log("[VRMeetingMultiplayerManager][UpdateCoOwner][Enter] modelId: " + inModelId + " inCoOwnerId: " + inCoOwnerId);
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            UpdateContentRoomDataCoOwnerIds sendData = new UpdateContentRoomDataCoOwnerIds();
            sendData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            sendData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            sendData.id = inModelId;
            sendData.coOwnerIds = inCoOwnerId;

            // The model state names inModelControlOwner as owner and serializes this manager's own
            // transform (this.transform position, rotation and localScale). The three blob strings
            // are empty and the last argument is null.
            VRMeeting3DModelState state = new VRMeeting3DModelState(
                inModelControlOwner,
                string.Empty, string.Empty, string.Empty, false, false,
                this.transform.position, this.transform.rotation, this.transform.localScale, null);
            sendData.data = state.ToJsonString();
            // On success it first calls SendAskToRefresh3DModelDataMessage on the singleton
            // instance, then hands the server reply to inCb. On failure it logs an error and calls
            // inErrCb. Either callback may be null.
            helper.UpdateContentRoomMultipleModelDataRequest(sendData, (string inStr) => {
                Debug.Log("[VRMeetingMultiplayerManager][UpdateCoOwner] Result : " + inStr);
                instance.SendAskToRefresh3DModelDataMessage();
                if(inCb != null)
                    inCb.Invoke(inStr);
            }, (string inErr) => {
                Debug.LogError("[VRMeetingMultiplayerManager][UpdateCoOwner] Send web request error : " + inErr);
                if(inErrCb != null)
                    inErrCb.Invoke(inErr);
            });
            Debug.Log("[VRMeetingMultiplayerManager][UpdateCoOwner][Leave] modelId: " + inModelId);
        }

        /// <summary>
        /// Records the local user as owner of model id through the separate
        /// UpdateContentRoomMultipleModelOwnerRequest endpoint, passing inCoOwnerIds as given. The
        /// state carries the default transform (origin, identity rotation, unit scale), and both
        /// outcomes are only logged.
        /// </summary>
        private void Update3DModelOwnerId(long id, string inCoOwnerIds)
        {
            string ownerId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            Debug.Log("[VRMeetingMultiplayerManager][Update3DModelOwnerId] model id: " + id + " owner id: " + ownerId);
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            UpdateContentRoomDataCoOwnerIds sendData = new UpdateContentRoomDataCoOwnerIds();
            sendData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            sendData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            sendData.id = id;
            sendData.coOwnerIds = inCoOwnerIds;

            VRMeeting3DModelState state = new VRMeeting3DModelState(
                ownerId,
                string.Empty, string.Empty, string.Empty, false, false,
                Vector3.zero, Quaternion.identity, Vector3.one, null);
            sendData.data = state.ToJsonString();
            helper.UpdateContentRoomMultipleModelOwnerRequest(sendData, (string inData) =>
            {
                Debug.Log("[VRMeetingMultiplayerManager][UpdateContentRoomMultipleModelOwnerRequest] ret: " + inData);
            }, 
            (string inData) =>
            {
                Debug.LogError("[VRMeetingMultiplayerManager][UpdateContentRoomMultipleModelOwnerRequest] Error ret: " + inData);
            });
        }

        /// <summary>
        /// Windows counts both the built player and the editor. The Android and iOS checks below
        /// cover built players only, so an editor on any other host matches none of the three.
        /// </summary>
        private bool isWindowsPlatform()
        {
            return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor;
        }

        private bool isAndroidPlatform()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        private bool isiOSPlatform()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }        

        /// <summary>
        /// Counts the blobs whose URL ends with _toCheck once any query string after '?' is
        /// removed. Example: "m.zip?s=1" and "m_mobile.zip?s=2" give 2 for ".zip" and 1 for
        /// "_mobile.zip", because a mobile zip also ends with ".zip".
        /// </summary>
        private int GetFileEndWithNameCount(FileOpUiEvents.BlobInfo[] blobs, string _toCheck)
        {
            int k = 0;
            for (int j = 0; j < blobs.Length; j++)
            {
                var str = blobs[j].url;
                int k1 = str.IndexOf('?');
                if (k1 >= 0 && k1 < str.Length)
                {
                    str = str.Substring(0, k1);
                }

                if (str.EndsWith(_toCheck))
                {
                    k++;
                }
            }
            return k;
        }

        /// <summary>
        /// Decides where the model's asset bundles come from, then raises
        /// VRMeetingMultiplayerPlay3DModelEvent with the model state, id, coOwnerIds and the
        /// creator flag. When a CDN URL is present, it is replaced by the one chosen for this
        /// platform and both download arrays stay null. Otherwise the blob list is filtered into
        /// parallel arrays of download locations and original URLs.
        /// </summary>
        private void TriggerPlay3DModelEvent(VRMeeting3DModelState modelState,
            long id, string coOwnerIds, bool isPublishedByRoomCreator)
        {
            Debug.Log("[VRMeetingMultiplayerManager][TriggerPlay3DModelEvent] id=" + id + " coOwnerIds: " + coOwnerIds);
            string[] urlToDownload = null;
            string[] originAssetBundleId = null;
            if (!string.IsNullOrEmpty(modelState.AssetBundleBlobInfo.cdnServiceURL))//判断是否直接从cdn下载ab包
            {
                // A match found in cdnURLForPlatforms, or the zip fallback, overwrites the main
                // URL in the model state. An empty result clears it, and that empty value is what
                // the play event receives.
                modelState.AssetBundleBlobInfo.cdnServiceURL = GetCdnURLforTargetPlatform(modelState.AssetBundleBlobInfo);
                Debug.Log("[VRMeetingMultiplayerManager][TriggerPlay3DModelEvent] current platform cdn URL: " + modelState.AssetBundleBlobInfo.cdnServiceURL);
            }
            else if(modelState.AssetBundleBlobInfo != null && modelState.AssetBundleBlobInfo.blobServiceURL != null)
            {
                // Both arrays start at full length. Each kept entry is written at i - count, where
                // count is the number skipped so far, which packs kept entries to the front.
                // Example: with three blobs and the first one skipped, count becomes 1, blob 1
                // lands in slot 0 and blob 2 in slot 1, and the resize below trims the arrays to
                // length 2.
                urlToDownload = new string[modelState.AssetBundleBlobInfo.blobServiceURL.Length];
                originAssetBundleId = new string[modelState.AssetBundleBlobInfo.blobServiceURL.Length];
                int count = 0;
                int i = 0;
                for (; i < modelState.AssetBundleBlobInfo.blobServiceURL.Length; i++)
                {
                    // 首先去掉url中?后面的参数
                    var str = modelState.AssetBundleBlobInfo.blobServiceURL[i].url;
                    int k = str.IndexOf('?');
                    if (k >= 0 && k < str.Length)
                    {
                        str = str.Substring(0, k);
                    }

                    // An .ab URL is kept only if it ends with the extension that
                    // ModelViewingDevice.GetProperFileExtendName() returns.
                    if (str.EndsWith(".ab")) // 如果要加载的是ab包
                    {
                        string dlKey = ModelViewingDevice.GetProperFileExtendName();
                        if (!str.EndsWith(dlKey))
                        {
                            // 所有平台都要去掉错误的ab包
                            count++;
                            continue;
                        }
                    }
                    else if (str.EndsWith(".zip"))   // 如果要加载的是zip包
                    {
                        FileOpUiEvents.BlobInfo[] blobs = modelState.AssetBundleBlobInfo.blobServiceURL;
                        // On Android or iOS a plain zip is dropped whenever at least one
                        // _mobile.zip exists. With no mobile zip at all, plain zips are kept.
                        if (isAndroidPlatform() || isiOSPlatform()) // 如果是移动端
                        {
                            if (str.EndsWith("_mobile.zip") == false && GetFileEndWithNameCount(blobs, "_mobile.zip") > 0)
                            {
                                count++;
                                continue;
                            }
                        }
                        else if (isWindowsPlatform())
                        {
                            // On Windows a _mobile.zip is dropped unless every zip is a mobile
                            // one. Example: m.zip with m_mobile.zip gives counts 1 and 2, so the
                            // mobile one goes; m_mobile.zip alone gives 1 and 1 and is kept. Other
                            // platforms keep every zip.
                            if (str.EndsWith("_mobile.zip") && GetFileEndWithNameCount(blobs, "_mobile.zip") != GetFileEndWithNameCount(blobs, ".zip"))
                            {
                                count++;
                                continue;
                            }
                        }
                    }
                    // The location goes to the download list and the unstripped url to
                    // originAssetBundleId, both at the same packed index. URLs that are neither
                    // .ab nor .zip are always kept.
                    urlToDownload[i - count] = modelState.AssetBundleBlobInfo.blobServiceURL[i].location;
                    originAssetBundleId[i - count] = modelState.AssetBundleBlobInfo.blobServiceURL[i].url;
                }

                // Skipped entries leave unused slots at the end, so both arrays shrink by count.
                // When nothing was skipped they keep their full length.
                if (count > 0)
                {
                    Array.Resize(ref urlToDownload, modelState.AssetBundleBlobInfo.blobServiceURL.Length - count);
                    Array.Resize(ref originAssetBundleId, modelState.AssetBundleBlobInfo.blobServiceURL.Length - count);
                }
            }

            // Logs this game object's instance id and the current stack trace, which shows which
            // caller raised the play event.
            Debug.Log("[VRMeetingMultiplayerManager][TriggerPlay3DModelEvent] " + gameObject.GetInstanceID() + ": " + StackTraceUtility.ExtractStackTrace());
            EventBus.TriggerEvent<VRMeetingMultiplayerPlay3DModelEvent>(new VRMeetingMultiplayerPlay3DModelEvent(
                modelState.OwnerId, modelState.AssetBundleFileId, modelState.AssetBundleFileFolder,
                modelState.ObjectIdInBundle, modelState.IsOriginalModel, modelState.TransformChanged, 
                modelState.ObjectPosition, modelState.ObjectRotation, modelState.ObjectScale,
                urlToDownload, originAssetBundleId, modelState.AssetBundleBlobInfo.cdnServiceURL,
                coOwnerIds, isPublishedByRoomCreator, id
                ));
        }

        /// <summary>
        /// Picks the CDN URL for this platform. The main cdnServiceURL wins if it matches;
        /// otherwise the first match in cdnURLForPlatforms is used. If nothing matches but the main
        /// URL is a zip, the main URL is used anyway. An unmatched .ab or any other file type
        /// yields an empty string.
        /// </summary>
        private string GetCdnURLforTargetPlatform(FileOpUiEvents.FileBlobInfoData data)
        {
            string cdn = string.Empty;
            if(CheckCdnURLMatchCurrentPlatform(data.cdnServiceURL))
            {
                cdn = data.cdnServiceURL;
            }
            else
            {
                // The search stops at the first match, so earlier entries in the platform list
                // take precedence.
                for (int i = 0; i < data.cdnURLForPlatforms.Length; ++i)
                {
                    if (CheckCdnURLMatchCurrentPlatform(data.cdnURLForPlatforms[i]))
                    {
                        cdn = data.cdnURLForPlatforms[i];
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(cdn))
            {
                var str = FindFileNameInUrl(data.cdnServiceURL);
                if (!string.IsNullOrEmpty(str))
                {
                    if (str.EndsWith(".zip"))
                    {
                        Debug.Log("[VRMeetingMultiplayerManager][GetCdnURLforTargetPlatform] can not find file for target platform for " + str);
                        cdn = data.cdnServiceURL;
                    }
                }
            }

            return cdn;
        }

        /// <summary>
        /// Returns the URL up to but not including the first '?', or the whole URL when there is
        /// none. For example, "a/b.zip?t=1" becomes "a/b.zip".
        /// </summary>
        private string FindFileNameInUrl(string url)
        {
            int k;
            k = url.IndexOf('?');
            if (k >= 0 && k < url.Length)
            {
                return url.Substring(0, k);
            }    
            return url;
        }

        /// <summary>
        /// With the query removed, a URL matches in two cases. An .ab must end with the device's
        /// proper extension. A zip must have a _mobile.zip suffix exactly when running on Android
        /// or iOS, so plain zips match everywhere else. Empty URLs and other file types never
        /// match.
        /// </summary>
        private bool CheckCdnURLMatchCurrentPlatform(string url)
        {
            url = FindFileNameInUrl(url);
            if (string.IsNullOrEmpty(url))
                return false;
            bool ret = false;
            if (url.EndsWith(".ab"))
            {
                if (url.EndsWith(ModelViewingDevice.GetProperFileExtendName())) { ret = true; }
            }
            else if (url.EndsWith(".zip"))
            {
                if (url.EndsWith("_mobile.zip") == (isAndroidPlatform() || isiOSPlatform()))
                {
                    ret = true;
                }
            }
            return ret;
        }

        #region Voice Chan

        /// <summary>
        /// 服务端保存公有的做笔记状态
        /// </summary>
        /// <param name="inCb"></param>
        public void SavePublicNoteState(CallbackDefs.VoidDelegate inCb)
        {
            // Saves the session's public note data as JSON, or an empty string when there is none.
            // inCb is held in saveNoteComplete until the request ends, so a second call before
            // then replaces the earlier callback, which never runs.
            Debug.Log("[VRMeetingMultiplayerManager][SavePublicNoteState]");
            saveNoteComplete = inCb;
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            UpdateContentRoomData sendData = new UpdateContentRoomData();
            sendData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            sendData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            if (VRMeetingDataManager.instance.SessionData.CurrentPublicNoteData != null)
            {
                sendData.data = JsonUtility.ToJson(VRMeetingDataManager.instance.SessionData.CurrentPublicNoteData);
            }
            else
            {
                sendData.data = "";
            }
            helper.SetContentRoomNoteDataRequest(sendData, OnSaveCurrentPublicNoteStateResult, OnSaveCurrentPublicNoteStateResultError);
        }

        /// <summary>
        /// The server reply is parsed back into UsersPublicNoteData and stored as the current note
        /// before the callback runs. The callback fires at most once because the field is cleared
        /// right after.
        /// </summary>
        private void OnSaveCurrentPublicNoteStateResult(RequestRoomDataEvent inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnSaveCurrentPublicNoteStateResult] " + "success: " + inData.success + ", " + "Data: " + inData.data + ", reason: " + inData.error);
            VRMeetingDataManager.instance.SessionData.SetPublicNoteData(JsonUtility.FromJson<UsersPublicNoteData>(inData.data));
            if (saveNoteComplete != null)
            {
                saveNoteComplete.Invoke();
                saveNoteComplete = null;
            }
        }

        /// <summary>
        /// On failure the pending callback is dropped without being called, so a caller waiting on
        /// it gets no signal.
        /// </summary>
        private void OnSaveCurrentPublicNoteStateResultError(string inData)
        {
            Debug.LogError("[VRMeetingMultiplayerManager][OnSaveCurrentPublicNoteStateResultError] ret: " + inData);
            saveNoteComplete = null;
        }

        /// <summary>
        /// 获取做笔记开启状态
        /// </summary>
        public void GetNoteState()
        {
            // Without session or room data no request is sent and nothing is reported.
            if (VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null)
            {
                Debug.Log("[VRMeetingMultiplayerManager][GetNoteState]");
                VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
                RetrieveContentRoomData sendData = new RetrieveContentRoomData();
                sendData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                sendData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                helper.GetContentRoomNoteDataRequest(sendData, OnGetNoteStateResult, OnGetNoteStateResultError);
            }
        }

        /// <summary>
        /// An empty reply resets the note to a new UsersPublicNoteData. A reply that parses to null
        /// is logged and the earlier note stays. VRMeetingMultiplayerPublicNoteEvent then fires,
        /// with an empty argument, whenever any note is held, including one kept from before.
        /// </summary>
        private void OnGetNoteStateResult(RequestRoomDataEvent inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnGetNoteStateResult] " + "success: " + inData.success + ", " + "Data: " + inData.data + ", reason: " + inData.error);
            if (inData.success)
            {
                if (string.IsNullOrEmpty(inData.data))
                {
                    UsersPublicNoteData note = new UsersPublicNoteData();
                    VRMeetingDataManager.instance.SessionData.SetPublicNoteData(note);
                }
                else
                {
                    UsersPublicNoteData note = JsonUtility.FromJson<UsersPublicNoteData>(inData.data);
                    if (note != null)
                    {
                        VRMeetingDataManager.instance.SessionData.SetPublicNoteData(note);
                    }
                    else
                    {
                        Debug.LogError("Unable to parse the public note data to json!");
                    }
                }
                //有数据
                if (VRMeetingDataManager.instance.SessionData.CurrentPublicNoteData != null)
                {
                    EventBus.TriggerEvent<VRMeetingMultiplayerPublicNoteEvent>(new VRMeetingMultiplayerPublicNoteEvent(""));
                }
            }
            else
            {
                Debug.LogError("Get note status failed, error : " + inData.error);
            }
            

        }

        /// <summary>
        /// A transport failure is only logged, at info level, and no event fires.
        /// </summary>
        private void OnGetNoteStateResultError(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnGetNoteStateResultError] ret: " + inData);
        }

        /// <summary>
        /// 获取PDF开启状态
        /// </summary>
        public void GetPdfState()
        {
            // Fetches the single shared PDF state for the room. Like GetNoteState, it sends
            // nothing when session or room data is missing.
            Debug.Log("[VRMeetingMultiplayerManager::GetPdfState]");
            if (null != VRMeetingDataManager.instance.SessionData && VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null)
            {
                VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
                RetrieveContentRoomData sendData = new RetrieveContentRoomData();
                sendData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                sendData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                helper.GetContentRoomPdfDataRequest(sendData, OnGetCurrentPdfStateResult, OnGetCurrentPdfStateResultError);
            }
        }

        /// <summary>
        /// A null reply means nothing is shared, reported as an unshare by the local user on plane
        /// 0. Otherwise the page URL comes from the first blob whose idx equals pageIndex; for
        /// example, pageIndex 2 with idx values 0, 1, 2 picks the third. If none matches, the share
        /// event carries an empty URL.
        /// </summary>
        private void OnGetCurrentPdfStateResult(PdfFileData inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager::OnGetCurrentPdfStateResult]");
            if (inData == null)
            {
                EventBus.TriggerEvent<VRMeetingMultiplayerUnSharePdfEvent>(
                        new VRMeetingMultiplayerUnSharePdfEvent(
                        VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                        0 //planeIndex暂定为0
                        ));
            }
            else
            {
                string url = string.Empty;
                if (inData.blobServiceURL != null)
                {
                    for (int i = 0; i < inData.blobServiceURL.Length; i++)
                    {
                        if (inData.blobServiceURL[i].idx == inData.pageIndex)
                        {
                            url = inData.blobServiceURL[i].Url;
                            break;
                        }
                    }
                }
                EventBus.TriggerEvent<VRMeetingMultiplayerSharePdfEvent>(
                        new VRMeetingMultiplayerSharePdfEvent(
                        inData.ownerId,
                        0, //planeIndex暂定为0
                        inData.filename,
                        inData.underFolder,
                        inData.pageIndex,
                        inData.moveX,
                        inData.moveY,
                        inData.scale,
                        url
                        ));
            }
        }

        /// <summary>
        /// Both PDF requests share this handler. Failures are logged, and no unshare event follows.
        /// </summary>
        private void OnGetCurrentPdfStateResultError(string inStr)
        {
            Debug.LogError("[VRMeetingMultiplayerManager::OnGetCurrentPdfStateResultError] Err:" + inStr);
        }


        /// <summary>
        /// Works like GetPdfState but asks for the per-screen version, sending inScreenIndex as
        /// screenIndex. The reply goes to OnGetCurrentPdfStateResultWithScreenIndex, and errors go
        /// to the same handler as before.
        /// </summary>
        public void GetPdfStateWithScreenIndex(int inScreenIndex)
        {
            Debug.Log("[VRMeetingMultiplayerManager::GetPdfState]");
            if (null != VRMeetingDataManager.instance.SessionData && VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null)
            {
                VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
                RetrieveContentRoomDataScreens sendData = new RetrieveContentRoomDataScreens();
                sendData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                sendData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                sendData.screenIndex = inScreenIndex;
                helper.GetContentRoomPdfDataScreensRequest(sendData, OnGetCurrentPdfStateResultWithScreenIndex, OnGetCurrentPdfStateResultError);
            }
        }

        /// <summary>
        /// A null reply, a missing screens array or an empty one each raise an unshare by the local
        /// user on plane 0 and stop. Otherwise every returned screen raises its own share event.
        /// Each event uses that screen's screenIndex and owner, and the page URL found by the same
        /// idx-equals-pageIndex search.
        /// </summary>
        private void OnGetCurrentPdfStateResultWithScreenIndex(PdfFileDataForAllScreens inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager::OnGetCurrentPdfStateResultWithScreenIndex]");
            if(inData == null)
            {
                Debug.LogError("[VRMeetingMultiplayerManager::OnGetCurrentPdfStateResultWithScreenIndex] inData is null");
                EventBus.TriggerEvent<VRMeetingMultiplayerUnSharePdfEvent>(new VRMeetingMultiplayerUnSharePdfEvent(
                    VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                    0 //planeIndex暂定为0
                    ));
                return;
            }
            else if (inData.screens == null)
            {
                Debug.LogError("[VRMeetingMultiplayerManager::OnGetCurrentPdfStateResultWithScreenIndex] inData.screens is null");
                EventBus.TriggerEvent<VRMeetingMultiplayerUnSharePdfEvent>(new VRMeetingMultiplayerUnSharePdfEvent(
                    VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                    0 //planeIndex暂定为0
                    ));
                return;
            }
            else if (inData.screens.Length == 0)
            {
                Debug.LogError("[VRMeetingMultiplayerManager::OnGetCurrentPdfStateResultWithScreenIndex] inData.screens.Length <= 0");
                EventBus.TriggerEvent<VRMeetingMultiplayerUnSharePdfEvent>(new VRMeetingMultiplayerUnSharePdfEvent(
                    VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                    0 //planeIndex暂定为0
                    ));
                return;
            }

            Debug.Log("[VRMeetingMultiplayerManager::OnGetCurrentPdfStateResultWithScreenIndex] screens.Length : " + inData.screens.Length);
            for (int j = 0; j < inData.screens.Length; j++)
            {
                string url = string.Empty;
                if (inData.screens[j].blobServiceURL != null)
                {
                    for (int i = 0; i < inData.screens[j].blobServiceURL.Length; i++)
                    {
                        if (inData.screens[j].blobServiceURL[i].idx == inData.screens[j].pageIndex)
                        {
                            url = inData.screens[j].blobServiceURL[i].Url;
                            break;
                        }
                    }
                }
                EventBus.TriggerEvent<VRMeetingMultiplayerSharePdfEvent>(
                        new VRMeetingMultiplayerSharePdfEvent(
                        inData.screens[j].ownerId,
                        inData.screens[j].screenIndex,
                        inData.screens[j].filename,
                        inData.screens[j].underFolder,
                        inData.screens[j].pageIndex,
                        inData.screens[j].moveX,
                        inData.screens[j].moveY,
                        inData.screens[j].scale,
                        url
                        ));
            }
        }

        /// <summary>
        /// Requests the stored 3D drawing state only when session and room data exist. The reply
        /// goes to OnGetDraw3DStateResult.
        /// </summary>
        public void GetDraw3DState()
        {
            if (VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null)
            {
                VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
                RetrieveContentRoomWithTimeData sendData = new RetrieveContentRoomWithTimeData();
                sendData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                sendData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                sendData.utcTime = 0; // new draw3downer: get latest serverDB Draw3d state on join
                helper.GetContentRoomDraw3DDataRequest(sendData, OnGetDraw3DStateResult, OnGetDraw3DStateResultError);
            }
        }
        /// <summary>
        /// The server time from the reply is stored in draw3DLastSyncUtcTime before
        /// GetDraw3DStateResultEvent passes on the whole reply.
        /// </summary>
        private void OnGetDraw3DStateResult(RequestRoomDataEvent inData)
        {
            this.draw3DLastSyncUtcTime = inData.utcTime;
            EventBus.TriggerEvent<GetDraw3DStateResultEvent>(new GetDraw3DStateResultEvent(inData));
        }
        /// <summary>
        /// Failures become a Draw3DErrorEvent carrying the error text.
        /// </summary>
        private void OnGetDraw3DStateResultError(string errorLog)
        {
            EventBus.TriggerEvent<Draw3DErrorEvent>(new Draw3DErrorEvent(errorLog));
        }
        #endregion

        #region WebView
        /// <summary>
        /// An empty targetUserId broadcasts to OTHERS with an empty target, while any other value
        /// sends to that player only. Both paths pass -1 as the last MessageInfo argument and use
        /// the VRMMT_SHARE_WEBVIEW type from VRMeetingMultiplayerMessageType.
        /// </summary>
        public void SendShareWebViewMessage(string webviewId, string url, string contentProvider, bool isLive, float playTime = 0.0f, string targetUserId = "")
        {
            VRMeetingMultiplayerShareWebViewMessage message = new VRMeetingMultiplayerShareWebViewMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), webviewId, url, contentProvider, isLive, playTime);
            Debug.Log("[VRMeetingMultiplayerManager][SendShareWebViewMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id +
                ", serialNum: " + message.serialNum + ", webviewId:" + webviewId + ", url:" + url + ", contentProvider:" + contentProvider +
                ", isLive:" + isLive + ", PlayTime:" + playTime);

            MessageInfo messageInfo;
            if (string.IsNullOrEmpty(targetUserId))
            {
                messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMeetingMultiplayerMessageType.VRMMT_SHARE_WEBVIEW, SerializationHelper<VRMeetingMultiplayerShareWebViewMessage>.SerializeToBytes(message), "", -1);
            }
            else
            {
                messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, (int)VRMeetingMultiplayerMessageType.VRMMT_SHARE_WEBVIEW, SerializationHelper<VRMeetingMultiplayerShareWebViewMessage>.SerializeToBytes(message), targetUserId, -1);
            }
            SendMessage(messageInfo);
        }


        /// <summary>
        /// Unpacks the share and republishes every field, PlayTime included, as
        /// VRMeetingMultiplayerShareWebViewEvent.
        /// </summary>
        private void OnReceiveShareWebViewMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerShareWebViewMessage message = SerializationHelper<VRMeetingMultiplayerShareWebViewMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveStartShareWebViewMessage] Sender: " + message.senderPlayerId + ", serialNum: " + message.serialNum + ", webviewId: " + message.WebviewId);

            VRMeetingMultiplayerShareWebViewEvent e = new VRMeetingMultiplayerShareWebViewEvent(
                message.senderPlayerId, message.WebviewId, message.Url, message.ContentProvider, message.IsLive, message.PlayTime);
            EventBus.TriggerEvent<VRMeetingMultiplayerShareWebViewEvent>(e);
        }

        /// <summary>
        /// Unsharing is always broadcast to OTHERS and carries only the webviewId. Sharing, by
        /// contrast, can target one player.
        /// </summary>
        public void SendUnShareWebViewMessage(string webviewId)
        {
            VRMeetingMultiplayerUnShareWebViewMessage message = new VRMeetingMultiplayerUnShareWebViewMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), webviewId);
            Debug.Log("[VRMeetingMultiplayerManager][SendUnShareWebViewMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id +
                ", serialNum: " + message.serialNum + "webviewId: " + webviewId);
            MessageInfo messageInfo = new MessageInfo(
                    NetworkTargets.OTHERS, (int)VRMeetingMultiplayerMessageType.VRMMT_UNSHARE_WEBVIEW,
                    SerializationHelper<VRMeetingMultiplayerUnShareWebViewMessage>.SerializeToBytes(message), "", -1);
            SendMessage(messageInfo);
        }

        /// <summary>
        /// Republishes the sender and webviewId as VRMeetingMultiplayerUnShareWebViewEvent.
        /// </summary>
        private void OnReceiveUnShareWebViewMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerUnShareWebViewMessage message = SerializationHelper<VRMeetingMultiplayerUnShareWebViewMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveUnShareWebViewMessage] Sender: " + message.senderPlayerId + ", serialNum: " + message.serialNum
                + ", webviewId: " + message.WebviewId);
            VRMeetingMultiplayerUnShareWebViewEvent e = new VRMeetingMultiplayerUnShareWebViewEvent(
               message.senderPlayerId, message.WebviewId);
            EventBus.TriggerEvent<VRMeetingMultiplayerUnShareWebViewEvent>(e);
        }
        #endregion

        #region HighFive For Sync Logic
        /// <summary>
        /// Sends the initiator's average hand speed and otherHandSide to otherUserId only. That
        /// user id serves as the target and is not part of the message itself.
        /// </summary>
        public void SendCheckHighFiveSpeedMessage(string otherUserId, Vector3 avgInitiatorHandSpeed, bool otherHandSide)
        {
            VRMeetingMultiplayerCheckHighFiveSpeedMessage message = new VRMeetingMultiplayerCheckHighFiveSpeedMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), avgInitiatorHandSpeed, otherHandSide);
            Debug.Log("[VRMeetingMultiplayerManager][SendCheckHighFiveSpedMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id +
                ", serialNum: " + message.serialNum + ", otherUserId:" + otherUserId + ", avgInitiatorHandSpeed:" + avgInitiatorHandSpeed + ", otherHandSide:" + otherHandSide);

            MessageInfo messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, (int)VRMeetingMultiplayerMessageType.VRMMT_CHECK_HIGHFVIE_SPEED, SerializationHelper<VRMeetingMultiplayerCheckHighFiveSpeedMessage>.SerializeToBytes(message), otherUserId, -1);

            SendMessage(messageInfo);
        }

        #endregion
    }
}
