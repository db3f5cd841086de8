/*
 * Runs a picture window: opens an image through its displayer, lets the user pan and zoom it
 * through the zoom helper, and shares it when published. The pan and zoom live in three places:
 * the extraData field, the model's extra data, and the published window data, which is sent to the
 * service and reaches the other users as move/zoom messages. The helper callbacks registered in
 * Awake throttle those messages by counters, while drag end and the step zoom buttons write the
 * service. Closing runs a chain that continues past errors: uncast a big screen, unpublish, then
 * raise the close event.
 */
using UnityEngine;
using VRMeeting.Events.PDS.UI;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Multiplayer;
using VRMeeting.Data;
using static VRMeeting.Events.UI.FileOpUiEvents;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Session;
//using VRMeeting.Utils;
using VRMeeting.Events;
using CommonComponent;
//using CommonComponent.SimpleDataDynamicSyncSys;
using VRMeeting.Telemetry;
using VRMeeting.Events.TelemetryEvents;

namespace VRMeeting.PDS.UI.ContentWindow
{
    public class PDSContentWindowPicMenuController : PDSContentWindowBaseController
    {
        // memebers for ui components
        [SerializeField]
        private PDSFileDisplayerForPic displayer;
        /// <summary>
        /// Source of every pan and zoom callback; the local position and scale of the transform it
        /// controls are what get stored and sent.
        /// </summary>
        [SerializeField]
        private PDSUiZoomHelper uiZoomHelper;

        // Resources
        private PDSPicDataPackage pictureData;
        /// <summary>
        /// Holds this window's data, file JSON and extra data JSON. Open creates it, or
        /// SetupPublishedContentWindowData does for a window that arrives from another user.
        /// </summary>
        private PDSContentWindowPicMenuModel contentWindowModel;
        /// <summary>
        /// Live pan and zoom, overwritten on every helper callback; UpdateExtraData copies it into
        /// the model.
        /// </summary>
        private PDSContentWindowPicExtraData extraData;

        /// <summary>
        /// StatusBar cast to the picture bar; null if the bar is of another type.
        /// </summary>
        private PDSStatusBarForPicWindowController statusBarForPic;

        /// <summary>
        /// Kept until the delete request answers. A second UnPublishWindow before then replaces
        /// them, and each is cleared after it runs.
        /// </summary>
        private CallbackDefs.VoidDelegate unPublishWindowCb;
        private CallbackDefs.VoidDelegate unPublishWindowErrCb;
        /// <summary>
        /// Counts drag update callbacks between sends; zooming keeps its own counter.
        /// </summary>
        private int draggingUpdateCounter;
        /// <summary>
        /// The count is of helper callbacks, and a send happens when the counter exceeds 90: 91
        /// calls raise it from 0 to 91, and the 92nd sends and resets it.
        /// </summary>
        private const int updateMoveZoomDataToServerFrames = 90; // update once every 90 frames

        private int zoomingUpdateCounter;

        public PDSContentWindowPicMenuModel ContentWindowModel
        {
            get
            {
                return contentWindowModel;
            }
        }

        #region MonoBehaviour

        private void Awake()
        {
            statusBarForPic = StatusBar as PDSStatusBarForPicWindowController;

            if (null != uiZoomHelper)
            {
                // The same four method groups are removed in OnDestroy, so the helper stops
                // calling into a destroyed window.
                uiZoomHelper.RegisterCbForDraggingStart(OnInnerContentDraggingStart);
                uiZoomHelper.RegisterCbForDraggingUpdate(OnInnerContentDraggingUpdate);
                uiZoomHelper.RegisterCbForDraggingEnd(OnInnerContentDraggingEnd);
                uiZoomHelper.RegisterCbForZoomUpdate(OnInnerContentZoomUpdate);
            }
            else
            {
                Debug.LogError("[PDSContentWindowPicMenuController][Awake] uiZoomHelper is null");
            }
        }

        protected override void OnDestroy()
        {
            // Base teardown runs first, then the handlers Awake added are removed.
            base.OnDestroy();
            if (null != uiZoomHelper)
            {
                uiZoomHelper.UnregisterCbForDraggingStart(OnInnerContentDraggingStart);
                uiZoomHelper.UnregisterCbForDraggingUpdate(OnInnerContentDraggingUpdate);
                uiZoomHelper.UnregisterCbForDraggingEnd(OnInnerContentDraggingEnd);
                uiZoomHelper.UnregisterCbForZoomUpdate(OnInnerContentZoomUpdate);
            }
            else
            {
                Debug.LogError("[PDSContentWindowPicMenuController][OnDestroy] uiZoomHelper is null");
            }
        }

        #endregion

        public override void Open(object inInfo)
        {
            Debug.Log("[PDSContentWindowPicMenuController][Open][Enter]");
            // Base opening runs before the package check, so a window given no package still
            // opens, empty.
            base.Open(inInfo);

            pictureData = inInfo as PDSPicDataPackage;

            if(null == pictureData)
            {
                Debug.LogError("[PDSContentWindowPicMenuController][Open][Leave] Fatal error, pictureData is null !");
                return;
            }

            if (null != pictureData.fileData)
            {
                // update window title
                statusBar.StatusBarView.SetTitleText(pictureData.fileData.name);

                // The download completes later. Only then does the displayer get the raw data and
                // the texture get stored on the package.
                displayer.RequestOpenPicFile(pictureData.fileData.name, pictureData.fileData.underFolder, pictureData.fileData.blobData, (byte[] inRawData, string inPath) => {
                    displayer.OnDownloadPicComplete(inRawData, inPath);
                    pictureData.texture2d = displayer.CurrentTexture;
                });

                // The model is created once per window; a reopen reuses it.
                if(null == contentWindowModel)
                {
                    contentWindowModel = new PDSContentWindowPicMenuModel();
                }
                // The model is filled with this window's data and the file as JSON, the same JSON
                // SetupPublishedContentWindowData later parses.
                contentWindowModel.UpdateContentWindowData(this);
                contentWindowModel.SetGenericData(JsonUtility.ToJson(pictureData.fileData));

                // Extra data already in the model wins, so a reopened window keeps its pan and
                // zoom. Only when there is none is the unmoved default written back.
                string jsonData = contentWindowModel.GetExtraData();
                extraData = JsonUtility.FromJson<PDSContentWindowPicExtraData>(jsonData);
                if(null == extraData)
                {
                    extraData = new PDSContentWindowPicExtraData();
                    extraData.x = 0f;
                    extraData.y = 0f;
                    extraData.scaleX = 1f;
                    extraData.scaleY = 1f;
                    contentWindowModel.SetExtraData(JsonUtility.ToJson(extraData));
                }
            }
            else
            {
                Debug.LogError("[PDSContentWindowPicMenuController][Open] pictureData.fileData is null");
            }

            Debug.Log("[PDSContentWindowPicMenuController][Open][Leave]");
        }

        public override void Close()
        {
            base.Close();
        }

        /// Normally, this call is from bigscreen initial or server data changed, notify the manager
        /// This function triggered by others publish window data changed
        /// inData should not be null
        public override void SetupPublishedContentWindowData(PublishedContentWindowData inData)
        {
            Debug.Log("[PDSContentWindowPicMenuController][SetupPublishedContentWindowData]");
            // Replies and sync messages may arrive after the window is destroyed; they are
            // dropped.
            if (IsDestroyed)
            {
                Debug.LogError("[PDSContentWindowPicMenuController][SetupPublishedContentWindowData] gameObject destroyed, no need to update data");
                return;
            }

            base.SetupPublishedContentWindowData(inData);
            // A null inData only reaches the base; the pose and image are left as they are.
            if (null != inData)
            {
                transform.position = new Vector3(inData.posX, inData.posY, inData.posZ);
                transform.rotation = Quaternion.Euler(inData.rotEulerX, inData.rotEulerY, inData.rotEulerZ);
                transform.localScale = new Vector3(inData.scaleX, inData.scaleY, inData.scaleZ);

                SingleFileData fileData = JsonUtility.FromJson<SingleFileData>(inData.genericData);
                PDSDisplayPicParam picParam = JsonUtility.FromJson<PDSDisplayPicParam>(inData.extraData);
                if (null != fileData)
                {
                    Debug.Log("[PDSContentWindowPicMenuController][SetupPublishedContentWindowData] Found SingleFileData, try to load and show it");
                    // update window title
                    statusBar.StatusBarView.SetTitleText(fileData.name);

                    // Missing extra data means unmoved and unzoomed.
                    if (null == picParam)
                        picParam = new PDSDisplayPicParam(0f, 0f, 1f, 1f);
                    // The field takes the incoming pan and zoom, so later drags and
                    // UpdateExtraData start from it.
                    if(null == extraData)
                        extraData = new PDSContentWindowPicExtraData();
                    extraData.x = picParam.x;
                    extraData.y = picParam.y;
                    extraData.scaleX = picParam.scaleX;
                    extraData.scaleY = picParam.scaleY;

                    // An image already downloaded is only repositioned; otherwise Show downloads
                    // it and applies the given pan and zoom.
                    if (displayer.ImgDownloaded)
                    {
                        Debug.Log("[PDSContentWindowPicMenuController][SetupPublishedContentWindowData] Img was downloaded, no need to download again");
                        UpdateContentImageZoomAndMovement(picParam.x, picParam.y, picParam.scaleX, picParam.scaleY);
                    }
                    else
                    {
                        displayer.Show(fileData, picParam, (object inObj) => {
                            displayer.ReEnableImg();
                        }, null);
                    }

                    // Only a window with no model, one not opened locally, builds a model here,
                    // and its extra data is the incoming JSON as is.
                    if (null == contentWindowModel)
                    {
                        Debug.Log("[PDSContentWindowPicMenuController][SetupPublishedContentWindowData] contentWindowModel is null, this window should be other user published window");
                        if(null == pictureData)
                        {
                            // Built with a null texture.
                            pictureData = new PDSPicDataPackage(fileData, null);
                        }

                        contentWindowModel = new PDSContentWindowPicMenuModel();
                        contentWindowModel.UpdateContentWindowData(this);
                        contentWindowModel.SetGenericData(JsonUtility.ToJson(pictureData.fileData));
                        contentWindowModel.SetExtraData(inData.extraData);
                    }
                }
                else
                {
                    Debug.LogError("[PDSContentWindowPicMenuController][SetupPublishedContentWindowData] SingleFileData not found, close self");
                    // Without the file nothing can be shown, so the window takes itself down
                    // through the close chain.
                    UnCastBigScreenAndUnPublishThenDestroy();
                }
            }
        }

        public void UpdateContentWindowData()
        {
            // The model only exists after pictureData was set: Open creates it after the package
            // check, and Setup makes a package first. So pictureData.fileData can be read here.
            if(null != contentWindowModel)
            {
                contentWindowModel.UpdateContentWindowData(this);
                contentWindowModel.SetGenericData(JsonUtility.ToJson(pictureData.fileData));
            }
            else
            {
                Debug.LogError("[PDSContentWindowPicMenuController][UpdateContentWindowData] contentWindowModel is null");
            }
        }

        public void UnCastBigScreenAndUnPublishThenDestroy()
        {
            Debug.Log("[PDSContentWindowPicMenuController][UnCastBigScreenAndUnPublishThenDestroy][Enter]");

            // check cast to which big screen
            int tempUncastScreenIndex = -1;
            if (null != isCastingToBigScreens)
            {
                // Only the first screen this window is cast to is cleared before unpublishing.
                for (int i = 0; i < isCastingToBigScreens.Length; i++)
                {
                    if (isCastingToBigScreens[i])
                    {
                        tempUncastScreenIndex = i;
                        break;
                    }
                }
            }


            if(tempUncastScreenIndex >= 0)
            {
                Debug.Log("[PDSContentWindowPicMenuController][UnCastBigScreenAndUnPublishThenDestroy] This window was cast to big screen, try to uncast, tempUncastScreenIndex : " + tempUncastScreenIndex);
                uiView.SetBlockerActive(true, true);
                // ClearPresenterOfScreenIndex frees the screen on the service; the screen index in
                // the reply drives the local flag and the uncast message.
                ClearPresenterOfScreenIndex(tempUncastScreenIndex, (PrenseterAndWebViewOwnerData inData) => {
                    // local data and server data update
                    SetIsCastingToBigScreen(inData.screenIndex, false);
                    // tell others I uncast big screen
                    if (VRMeetingMultiplayerManager.instance && VRMeetingDataManager.instance)
                    {
                        VRMeetingMultiplayerManager.instance.SendUnCastPDSScreenWithScreenIndexMessage(inData.screenIndex);
                    }
                    uiView.SetBlockerActive(false, true);
                    // then unpublish this window
                    UnPublishThenDestroy();
                }, (string inErr) => {
                    Debug.LogError("[PDSContentWindowPicMenuController][UnCastBigScreenAndUnPublishThenDestroy] Err : " + inErr);
                    // then unpublish this window even error
                    // like big screen already has local id = -1,
                    // then GetPrenseterAndWebviewowner will be fail to release the big screen owner
                    // but anyway we will try to close published content window because we are sure we had already unpublished it in local
                    UnPublishThenDestroy();
                }, true);
            }
            else
            {
                UnPublishThenDestroy();
            }

            Debug.Log("[PDSContentWindowPicMenuController][UnCastBigScreenAndUnPublishThenDestroy][Leave]");
        }

        private void UnPublishThenDestroy()
        {
            Debug.Log("[PDSContentWindowPicMenuController][UnPublishThenDestroy] IsPublished : " + IsPublished);
            // Either outcome of the unpublish ends in the close event; only success also tells the
            // others to delete the window.
            if (IsPublished)
            {
                uiView.SetBlockerActive(true, true);
                UnPublishWindow(() => {
                    // if success
                    if(null != MyPublishedContentWindowData)
                    {
                        // The guid is still set here because
                        // OnDeleteContentWindowDataRequestComplete runs this callback before it
                        // clears the guid.
                        Debug.Log("[PDSContentWindowPicMenuController][UnPublishThenDestroy] Tell others I unpublished window, guid : " + MyPublishedContentWindowData.guid);
                        VRMeetingMultiplayerManager.instance.SendDeleteContentWindowMessage(MyPublishedContentWindowData.guid, GetTimeStampInMiliSec());
                    }
                    uiView.SetBlockerActive(false, true);
                    EventBus.TriggerEvent(new PDSClosePicWindowEvent(Hand.RIGHT, gameObject, null));
                }, () => {
                    // if error
                    Debug.LogError("[PDSContentWindowPicMenuController][UnPublishThenDestroy] Unpublish failed, still need to close this window");
                    uiView.SetBlockerActive(false, true);
                    EventBus.TriggerEvent(new PDSClosePicWindowEvent(Hand.RIGHT, gameObject, null));
                });
            }
            else
            {
                Debug.Log("[PDSContentWindowPicMenuController][UnPublishThenDestroy] The window is not published, just close it");
                EventBus.TriggerEvent(new PDSClosePicWindowEvent(Hand.RIGHT, gameObject, null));
            }
        }

        /// Directly use server data to delete data
        public void UnPublishWindow(CallbackDefs.VoidDelegate inCb = null, CallbackDefs.VoidDelegate inErrCb = null)
        {
            Debug.Log("[PDSContentWindowPicMenuController][UnPublishWindow][Enter]");
            
            // trigger to telemetry
            EventBus.TriggerEvent(new TelemetryStopSharingContentEvent(TelemetryContentCategory.File, VRMeeting.Events.UI.FileType.Picture, TelemetrySharingTarget.PublicPanel));

            unPublishWindowCb = inCb;
            unPublishWindowErrCb = inErrCb;
            // IsPublished drops before the service answers, so the checks that test it (drag and
            // zoom sends, InnerContentZoomDataUpdate) stop at once.
            IsPublished = false;
            if (null != myPublishedContentWindowData)
            {
                Debug.Log("[PDSContentWindowPicMenuController][UnPublishWindow] try to unpublish window, guid : " + myPublishedContentWindowData.guid);

                UpdatePublishedContentWindowInputData inData = myPublishedContentWindowData;
                inData.version = Version.GetFullVersion();
                inData.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                IsUnPublishing = true;
                VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();
                webServiceHelper.DeleteContentWindowDataRequest(inData, OnDeleteContentWindowDataRequestComplete, OnDeleteContentWindowDataRequestFailed, false);
            }
            else
            {
                Debug.Log("[PDSContentWindowPicMenuController][UnPublishWindow] myPublishedContentWindowData is null, execute the callback directly");
                // With no published data, the success path runs at once with an empty reply, so
                // the callback fires before this method returns.
                OnDeleteContentWindowDataRequestComplete("");
            }

            Debug.Log("[PDSContentWindowPicMenuController][UnPublishWindow][Leave]");
        }

        private void OnDeleteContentWindowDataRequestComplete(string inStr)
        {
            Debug.Log("[PDSContentWindowPicMenuController][OnDeleteContentWindowDataRequestComplete]");

            IsUnPublishing = false;

            // The callback runs before the guid is cleared, so it can still read it; it is nulled
            // so a later reply cannot run it twice.
            if (null != unPublishWindowCb)
            {
                unPublishWindowCb();
                unPublishWindowCb = null;
            }

            if (null != myPublishedContentWindowData)
            {
                // An empty guid makes the drag and zoom checks skip sending for this window.
                myPublishedContentWindowData.guid = "";
            }
        }

        private void OnDeleteContentWindowDataRequestFailed(string inErr)
        {
            Debug.LogError("[PDSContentWindowPicMenuController][OnDeleteContentWindowDataRequestFailed] Err : " + inErr);

            IsUnPublishing = false;

            // Failure clears the guid too, so the window counts as unpublished locally either way.
            if (null != unPublishWindowErrCb)
            {
                unPublishWindowErrCb();
                unPublishWindowErrCb = null;
            }

            if (null != myPublishedContentWindowData)
            {
                myPublishedContentWindowData.guid = "";
            }
        }

        public void SetLoadingBlockerActive(bool inShow, bool inWithLoadingCircle = true)
        {
            uiView.SetBlockerActive(inShow, inWithLoadingCircle);
        }

        protected override void OnPDSContentWindowNumChangedEvent(PDSContentWindowNumChangedEvent inEvent)
        {
            Debug.Log("[PDSContentWindowPicMenuController][OnPDSContentWindowNumChangedEvent][Enter]");
            base.OnPDSContentWindowNumChangedEvent(inEvent);

            // Owner buttons and the cast menu button are refreshed on every count change, whoever
            // owns the window.
            SetupOwnerButtons();
            statusBar.StatusBarView.SetOpenCastToBigScrnMenuBtnByBigScrnNum();

            bool needCheckLimits = false;
            if (null != myPublishedContentWindowData)
            {
                // window is created by me or this is published window by others and sync data to me
                if (myPublishedContentWindowData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id || string.IsNullOrEmpty(myPublishedContentWindowData.ownerId))
                {
                    needCheckLimits = true;
                }
            }
            else
            {
                // Not published yet
                needCheckLimits = true;
            }

            // For one's own, ownerless or unpublished window, unpublish follows the private
            // picture limit and publish follows the published one. E.g. with published pictures
            // over their limit, publish is turned off and unpublish turned back on, even if the
            // private limit had just disabled it.
            if (needCheckLimits)
            {
                if (VRMeetingPDSContentWindowNumManager.Instance.IsOverPrivatePicNumberLimit())
                {
                    Debug.Log("[PDSContentWindowPicMenuController][OnPDSContentWindowNumChangedEvent] Private Pic window number is over limit, disable UnPublishBtn");
                    statusBar.StatusBarView.SetUnPublishBtnEnable(false);
                }
                else
                {
                    Debug.Log("[PDSContentWindowPicMenuController][OnPDSContentWindowNumChangedEvent] Private Pic window number is NOT over limit, enable UnPublishBtn");
                    statusBar.StatusBarView.SetUnPublishBtnEnable(true);
                }
                if (VRMeetingPDSContentWindowNumManager.Instance.IsOverPublishedPicNumberLimit())
                {
                    Debug.Log("[PDSContentWindowPicMenuController][OnPDSContentWindowNumChangedEvent] Published Pic window number is over limit, disable PublishBtn");
                    statusBar.StatusBarView.SetPublishBtnEnable(false);
                    statusBar.StatusBarView.SetUnPublishBtnEnable(true);

                    // close cast to screen sub buttons
                    statusBar.StatusBarView.OnCloseCastToBigScreenSubMenuClick();

                    // disallow enlarge buttons if this window is not publish
                    if (!IsPublished)
                    {
                        statusBar.StatusBarView.SetShareBtnEnable(false);
                    }
                }
                else
                {
                    Debug.Log("[PDSContentWindowPicMenuController][OnPDSContentWindowNumChangedEvent] Published Pic window number is NOT over limit, enable PublishBtn");
                    statusBar.StatusBarView.SetPublishBtnEnable(true);
                    statusBar.StatusBarView.SetShareBtnEnable(true);
                }
            }

            // priority higher, check itself if cast to big screen
            if (IsCastingToAnyBigScreen())
            {
                Debug.Log("[PDSContentWindowPicMenuController][OnPDSContentWindowNumChangedEvent] This is a window cast as big screen, need to disable scale and publish buttons");
                statusBar.StatusBarView.SetPublishBtnEnable(false);
                statusBar.StatusBarView.SetUnPublishBtnEnable(false);
                statusBar.StatusBarView.SetOpenScaleMenuBtnEnable(false);
                statusBar.StatusBarView.SetCloseScaleMenuBtnEnable(false);
            }

            Debug.Log("[PDSContentWindowPicMenuController][OnPDSContentWindowNumChangedEvent][Leave]");
        }

        public override void UpdateContentImageZoomAndMovement(float inX, float inY, float inScaleX, float inScaleY)
        {
            Debug.Log("[PDSContentWindowPicMenuController][OnPDSContentWindowNumChangedEvent][Enter]");
            base.UpdateContentImageZoomAndMovement(inX, inY, inScaleX, inScaleY);

            // Called from SetupPublishedContentWindowData when the image is already downloaded.
            // Both scales go to the image, but the zoom readout shows scaleX only.
            displayer.UpdateImagePosAndSize(inX, inY, inScaleX, inScaleY);
            displayer.ReEnableImg();

            statusBarForPic.SetZoomValue(inScaleX);
            Debug.Log("[PDSContentWindowPicMenuController][OnPDSContentWindowNumChangedEvent][Leave]");
        }

        private void OnInnerContentDraggingStart(float inX, float inY, float inScaleX, float inScaleY)
        {
            // The callback's arguments go unused; the helper's controlled transform is read
            // instead, here and in the other three handlers.
            Vector3 tempMove = uiZoomHelper.GetControlledTransformLocalPos();
            Vector3 tempScale = uiZoomHelper.GetControlledTransformScale();
            // A drag start goes to the others at once, without waiting on the counter; the service
            // is not written until the drag ends.
            if (null != myPublishedContentWindowData
                && !string.IsNullOrEmpty(myPublishedContentWindowData.guid)
                && IsPublished)
            {
                VRMeetingMultiplayerManager.instance.SendPDSContentWindowUpdateImageMoveZoomMessage(myPublishedContentWindowData.guid, tempMove.x, tempMove.y, tempScale.x, tempScale.y);
            }

            extraData.x = tempMove.x;
            extraData.y = tempMove.y;
            extraData.scaleX = tempScale.x;
            extraData.scaleY = tempScale.y;
        }

        private void OnInnerContentDraggingUpdate(float inX, float inY, float inScaleX, float inScaleY)
        {
            Vector3 tempMove = uiZoomHelper.GetControlledTransformLocalPos();
            Vector3 tempScale = uiZoomHelper.GetControlledTransformScale();
            if (null != myPublishedContentWindowData
                && !string.IsNullOrEmpty(myPublishedContentWindowData.guid)
                && IsPublished)
            {
                // Between sends the counter only climbs. The others and the service see the pan at
                // most once per cycle, and the final position reaches them from the drag end.
                if (draggingUpdateCounter > updateMoveZoomDataToServerFrames)
                {
                    draggingUpdateCounter = 0;
                    VRMeetingMultiplayerManager.instance.SendPDSContentWindowUpdateImageMoveZoomMessage(myPublishedContentWindowData.guid, tempMove.x, tempMove.y, tempScale.x, tempScale.y);

                    // update local data for non-dynamical move zoom update
                    if (null != myPublishedContentWindowData)
                    {
                        // This local variable hides the field: the published copy is rebuilt from
                        // its own JSON and serialized back, and the field is updated after the
                        // block.
                        PDSContentWindowPicExtraData extraData = JsonUtility.FromJson<PDSContentWindowPicExtraData>(myPublishedContentWindowData.extraData);
                        if(null == extraData)
                        {
                            extraData = new PDSContentWindowPicExtraData();
                        }
                        extraData.x = tempMove.x;
                        extraData.y = tempMove.y;
                        extraData.scaleX = tempScale.x;
                        extraData.scaleY = tempScale.y;
                        myPublishedContentWindowData.extraData = JsonUtility.ToJson(extraData);
                        // update server data
                        UpdatePublishedContentWindowInputData inData = myPublishedContentWindowData;
                        inData.extraData = myPublishedContentWindowData.extraData;
                        inData.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

                        VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();
                        // No callbacks are given, so nothing waits for the reply.
                        webServiceHelper.UpdateContentWindowDataRequest(inData, null, null, false);
                    }
                }
                else
                {
                    draggingUpdateCounter++;
                }
            }

            extraData.x = tempMove.x;
            extraData.y = tempMove.y;
            extraData.scaleX = tempScale.x;
            extraData.scaleY = tempScale.y;
        }

        private void OnInnerContentDraggingEnd(float inX, float inY, float inScaleX, float inScaleY)
        {
            Vector3 tempMove = uiZoomHelper.GetControlledTransformLocalPos();
            Vector3 tempScale = uiZoomHelper.GetControlledTransformScale();
            if (null != myPublishedContentWindowData
                && !string.IsNullOrEmpty(myPublishedContentWindowData.guid)
                && IsPublished)
            {
                // Both counters restart, so the next drag or zoom waits a full cycle before its
                // first throttled send.
                draggingUpdateCounter = 0;
                zoomingUpdateCounter = 0;
                VRMeetingMultiplayerManager.instance.SendPDSContentWindowUpdateImageMoveZoomMessage(myPublishedContentWindowData.guid, tempMove.x, tempMove.y, tempScale.x, tempScale.y);

                // update local data for non-dynamical move zoom update
                PDSContentWindowPicExtraData extraData = JsonUtility.FromJson<PDSContentWindowPicExtraData>(myPublishedContentWindowData.extraData);
                if (null == extraData)
                {
                    extraData = new PDSContentWindowPicExtraData();
                }
                extraData.x = tempMove.x;
                extraData.y = tempMove.y;
                extraData.scaleX = tempScale.x;
                extraData.scaleY = tempScale.y;
                myPublishedContentWindowData.extraData = JsonUtility.ToJson(extraData);

                // update server data
                UpdatePublishedContentWindowInputData inData = myPublishedContentWindowData;
                inData.extraData = myPublishedContentWindowData.extraData;
                inData.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

                VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();
                // The final pan and zoom are written to the service, so users who fetch the window
                // later see where the drag stopped.
                webServiceHelper.UpdateContentWindowDataRequest(inData, null, null, false);
            }

            extraData.x = tempMove.x;
            extraData.y = tempMove.y;
            extraData.scaleX = tempScale.x;
            extraData.scaleY = tempScale.y;
        }

        private void OnInnerContentZoomUpdate(float inX, float inY, float inScaleX, float inScaleY)
        {
            Vector3 tempMove = uiZoomHelper.GetControlledTransformLocalPos();
            Vector3 tempScale = uiZoomHelper.GetControlledTransformScale();
            if (null != myPublishedContentWindowData
                && !string.IsNullOrEmpty(myPublishedContentWindowData.guid)
                && IsPublished)
            {
                // Zooming sends only the multiplayer message. The service is written by drag end
                // and by the step buttons through InnerContentZoomDataUpdate.
                if (zoomingUpdateCounter > updateMoveZoomDataToServerFrames)
                {
                    zoomingUpdateCounter = 0;
                    VRMeetingMultiplayerManager.instance.SendPDSContentWindowUpdateImageMoveZoomMessage(myPublishedContentWindowData.guid, tempMove.x, tempMove.y, tempScale.x, tempScale.y);
                }
                else
                {
                    zoomingUpdateCounter++;
                }
            }

            extraData.x = tempMove.x;
            extraData.y = tempMove.y;
            extraData.scaleX = tempScale.x;
            extraData.scaleY = tempScale.y;

            displayer.ReEnableImg();
            // The zoom buttons are enabled against the helper's bounds, and the readout follows
            // scaleX.
            statusBarForPic.CheckZoomInOutButtonsEnable(inScaleX, uiZoomHelper.GetZoomMax(), uiZoomHelper.GetZoomMin());
            statusBarForPic.SetZoomValue(inScaleX);
        }



        public void ForceZoomUpdateCbExecute()
        {
            Debug.Log("[PDSContentWindowPicMenuController][ForceZoomUpdateCbExecute]");
            // One past the limit, so the next zoom callback passes the check (91 > 90) and sends
            // at once.
            zoomingUpdateCounter = updateMoveZoomDataToServerFrames + 1;
        }

        public void UpdateExtraData()
        {
            if(null == extraData)
            {
                Debug.LogError("[PDSContentWindowPicMenuController][UpdateExtraData] extraData is null");
                return;
            }
            // Writes the live pan and zoom into the model; the published data is not touched here.
            contentWindowModel.SetExtraData(JsonUtility.ToJson(extraData));
        }

        public override void SetAllowInnerContentDragging(bool inAllow)
        {
            Debug.Log("[PDSContentWindowPicMenuController][SetAllowInnerContentDragging][Enter] inAllow : " + inAllow);
            if (null != uiZoomHelper)
            {
                uiZoomHelper.Allow = inAllow;
            }
            else
            {
                Debug.LogError("[PDSContentWindowPicMenuController][SetAllowInnerContentDragging] uiZoomHelper is null");
            }

            Debug.Log("[PDSContentWindowPicMenuController][SetAllowInnerContentDragging][Leave]");
        }

        public void InnerContentResetMoveAndZoom()
        {
            Debug.Log("[PDSContentWindowPicMenuController][InnerContentResetMoveAndZoom][Enter]");

            if (null != uiZoomHelper && null != displayer)
            {
                // Back to scale 1 at the origin; no extra data or service write happens in this
                // method.
                uiZoomHelper.ZoomTo(1.0f, 1.0f);
                uiZoomHelper.MoveTo(0.0f, 0.0f);
                displayer.ReEnableImg();
            }
            else
            {
                Debug.LogError("[PDSContentWindowPicMenuController][InnerContentResetMoveAndZoom] uiZoomHelper or displayer is null");
            }

            Debug.Log("[PDSContentWindowPicMenuController][InnerContentResetMoveAndZoom][Leave]");
        }

        public void InnerContentStepZoomIn()
        {
            Debug.Log("[PDSContentWindowPicMenuController][InnerContentStepZoomIn][Enter]");

            if (null != uiZoomHelper && null != displayer)
            {
                uiZoomHelper.ZoomInStep();
                displayer.ReEnableImg();

                // After a step, the new scale is stored and, for a published window, sent to the
                // service.
                InnerContentZoomDataUpdate();
            }
            else
            {
                Debug.LogError("[PDSContentWindowPicMenuController][InnerContentStepZoomIn] uiZoomHelper or displayer is null");
            }

            Debug.Log("[PDSContentWindowPicMenuController][InnerContentStepZoomIn][Leave]");
        }

        public void InnerContentStepZoomOut()
        {
            Debug.Log("[PDSContentWindowPicMenuController][InnerContentStepZoomOut][Enter]");

            if (null != uiZoomHelper && null != displayer)
            {
                uiZoomHelper.ZoomOutStep();
                displayer.ReEnableImg();

                InnerContentZoomDataUpdate();
            }
            else
            {
                Debug.LogError("[PDSContentWindowPicMenuController][InnerContentStepZoomOut] uiZoomHelper or displayer is null");
            }

            Debug.Log("[PDSContentWindowPicMenuController][InnerContentStepZoomOut][Leave]");
        }

        private void InnerContentZoomDataUpdate()
        {
            Debug.Log("[PDSContentWindowPicMenuController][InnerContentZoomDataUpdate][Enter]");

            //update extraData
            if(null != extraData)
            {
                // Only the scale is refreshed from the helper; x and y keep the values from the
                // last drag or published update.
                extraData.scaleX = uiZoomHelper.GetControlledTransformScale().x;
                extraData.scaleY = uiZoomHelper.GetControlledTransformScale().y;
                UpdateExtraData();
            }

            if(null != myPublishedContentWindowData)
            {
                // The published copy takes the extra data JSON even while unpublished; only a
                // published window sends it to the service.
                myPublishedContentWindowData.extraData = JsonUtility.ToJson(extraData);
                Debug.Log("[PDSContentWindowPicMenuController][InnerContentZoomDataUpdate] Extra data update : " + myPublishedContentWindowData.extraData);

                if (IsPublished)
                {
                    // The blocker stays up until the service replies or fails.
                    uiView.SetBlockerActive(true, true);
                    Debug.Log("[PDSContentWindowPicMenuController][InnerContentZoomDataUpdate] update to server");
                    VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();
                    webServiceHelper.UpdateContentWindowDataRequest(myPublishedContentWindowData, (string inStr) => {
                        Debug.Log("[PDSContentWindowPicMenuController][InnerContentZoomDataUpdate] update complete");
                        uiView.SetBlockerActive(false, true);
                    }, (string inErr) => {
                        Debug.LogError("[PDSContentWindowPicMenuController][InnerContentZoomDataUpdate] Err : " + inErr);
                        uiView.SetBlockerActive(false, true);
                    }, false);
                }

            }

            Debug.Log("[PDSContentWindowPicMenuController][InnerContentZoomDataUpdate][Leave]");
        }

        public override void UnCastToScreen(int inScreenIndex = 0, VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb = null, CallbackDefs.StringDelegate inErrCb = null, bool inImmediately = false, bool inNeedToMoveToHmd = true)
        {
            base.UnCastToScreen(inScreenIndex, inCb, inErrCb, inImmediately, inNeedToMoveToHmd);
            // Stop-sharing telemetry is raised after the base call returns, whatever the uncast's
            // outcome.
            EventBus.TriggerEvent(new TelemetryStopSharingContentEvent(TelemetryContentCategory.File, VRMeeting.Events.UI.FileType.Picture, TelemetrySharingTarget.BigScreen));
        }

        public override bool CastToScreen(int inScreenIndex = 0, VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb = null, CallbackDefs.StringDelegate inErrCb = null)
        {
            Debug.Log("[PDSContentWindowPicMenuController][CastToScreen]");
            // Telemetry is raised before the cast is attempted, so it is counted even when the
            // base returns false.
            EventBus.TriggerEvent(new TelemetryStartSharingContentEvent(TelemetryContentCategory.File, VRMeeting.Events.UI.FileType.Picture, TelemetrySharingTarget.BigScreen));
            return base.CastToScreen(inScreenIndex, inCb, inErrCb);
        }
    }
}
