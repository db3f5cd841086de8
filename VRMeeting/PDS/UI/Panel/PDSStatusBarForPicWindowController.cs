/*
 * Drives the status bar of a picture content window: publishing, unpublishing, closing, zoom
 * buttons and mirror windows. Publishing goes through UpdateContentWindowDataToServer, which
 * stores the caller's success and error callbacks in fields and fires them from the web request's
 * completion handlers. Unpublishing works the same way with a delete request. The picture menu
 * controller is found lazily by casting the parent stack object, so each handler that needs it
 * repeats that cast first. Once a request completes, the code updates the parent's published data
 * and IsPublished flag, messages other players and raises local bus events.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.UI;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.PDS.UI;
using VRMeeting.Events.PDS.UI.FloatingUi;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Data;
using VRMeeting.Multiplayer;
using VRMeeting.Telemetry;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSStatusBarForPicWindowController : PDSStatusBarBaseController
    {
        /// <summary>
        /// Cached cast of parentUiStackObj. It is null until a handler first needs it, and stays
        /// null if the parent is not a picture menu controller.
        /// </summary>
        private PDSContentWindowPicMenuController picMenuController;
        /// <summary>
        /// Success callback of the pending update request. It is set by
        /// UpdateContentWindowDataToServer and cleared after it runs once, so a second update sent
        /// before the first returns replaces it.
        /// </summary>
        private CallbackDefs.VoidDelegate updateContentWindowCb;
        private CallbackDefs.StringDelegate updateContentWindowErrCb;
        /// <summary>
        /// Callback of the pending delete request. Both the success and the failure handler of that
        /// request invoke it.
        /// </summary>
        private CallbackDefs.VoidDelegate unPublishContentWindowCb;
        /// <summary>
        /// Cached cast of statusBarView, filled lazily by the zoom helpers at the end of the class.
        /// </summary>
        private PDSStatusBarForPicWindowView statusBarViewForPic;


        #region Override from StatusBarController
        /// <summary>
        /// Publishes by pushing this window's data to the server. This only happens when the parent
        /// is a picture menu controller and a session with file room data exists. The telemetry
        /// event at the end fires on every click, including when a branch only logged an error and
        /// sent no request.
        /// </summary>
        public override void OnPublishBtnClick()
        {
            Debug.Log("[PDSStatusBarForPicWindowController][OnPublishBtnClick][Enter]");
            if (parentUiStackObj != null)
            {
                if (picMenuController == null)
                {
                    picMenuController = parentUiStackObj as PDSContentWindowPicMenuController;
                }
                if (picMenuController != null)
                {
                    if(VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null)
                    {
                        // The blocker goes on here and comes off in both the success and the error
                        // callback, so the window stays covered while the request is out.
                        picMenuController.SetLoadingBlockerActive(true, true);

                        // The success lambda runs after OnUpdateContentWindowDataRequestComplete
                        // has stored the server's reply on the parent. That is why it can read
                        // MyPublishedContentWindowData.guid for the broadcast and events.
                        UpdateContentWindowDataToServer(() => 
                        {
                            // Publish window success
                            // *Start dragging window
                            // Start dragging this object
                            EventBus.TriggerEvent(
                                new PDSStartDraggingStackUiEvent(parentUiStackObj, Hand.RIGHT)
                            );

                            // Multiplayer broadcast to others
                            if (parentUiStackObj != null && parentUiStackObj.MyPublishedContentWindowData != null && !string.IsNullOrEmpty(parentUiStackObj.MyPublishedContentWindowData.guid))
                            {
                                // Other players are told only when the stored data carries a
                                // non-empty guid. The local events below read the guid without
                                // that check.
                                Debug.Log("[PDSStatusBarForPicWindowController][OnPublishBtnClick] Tell others I published window, guid : " + parentUiStackObj.MyPublishedContentWindowData.guid);
                                VRMeetingMultiplayerManager.instance.SendPublishNewContentWindowMessage(parentUiStackObj.MyPublishedContentWindowData.guid);
                            }

                            // IsPublished is set only once the server has answered with success,
                            // and the blocker is lifted right after.
                            parentUiStackObj.IsPublished = true;
                            picMenuController.SetLoadingBlockerActive(false, true);

                            //Notify myself has published a new content window (for place new window)
                            EventBus.TriggerEvent(
                                new PDSPublishSelfWindowEvent(parentUiStackObj.MyPublishedContentWindowData.guid)
                            );

                            // Notify others content window num changed (for number management)
                            EventBus.TriggerEvent(
                                new PDSContentWindowNumChangedEvent(parentUiStackObj.gameObject.GetInstanceID())
                            );

                            //check if we need to cast to big screen
                            List<int> castingScreenIndice = picMenuController.GetCastingToBigScreenIndice();
                            // Any casting index switches the bar to cast mode. For example, a list
                            // {2} has count 1 and calls SetToCastToBigScreenMode, while an empty
                            // list leaves the window uncast.
                            Debug.Log("[PDSStatusBarForPicWindowController][OnPublishBtnClick] GetCastingToBigScreenIndice count : " + castingScreenIndice.Count);
                            if (castingScreenIndice.Count > 0)
                            {
                                //cast to big screen
                                SetToCastToBigScreenMode();
                            }

                            // Publishing turns the laser pen collider on, and unpublishing turns
                            // it off again.
                            parentUiStackObj.SetLaserPenColliderActive(true);
                        },
                        (inErr) => // update content window data failed 
                        {
                            // On failure the bar goes back to the publish button, the cast submenu
                            // closes and the blocker lifts. Then any big screen cast this window
                            // holds is undone.
                            Debug.LogError("[PDSStatusBarForPicWindowController][OnPublishBtnClick] inErr : " + inErr);
                            statusBarView.SwitchToPublishBtn();
                            statusBarView.OnCloseCastToBigScreenSubMenuClick();
                            picMenuController.SetLoadingBlockerActive(false, true);



                            //For pic stack, we may need to uncast the big screen if someting is wrong
                            bool shouldUncastBigScreen = false;
                            // A value of -1 means no index was found. It is only used once
                            // shouldUncastBigScreen has been set.
                            int curDisplayCastIndex = -1;
                            List<int> castingScreenIndice = picMenuController.GetCastingToBigScreenIndice();
                            //check if this pic window is casting to big screen or not
                            for (int i =0; i < castingScreenIndice.Count; i++)
                            {
                                // The first index that IsCastingToBigScreen confirms wins. For
                                // example, with the list {1, 3} where only 3 is casting,
                                // curDisplayCastIndex becomes 3 and the loop stops.
                                if (picMenuController.IsCastingToBigScreen(castingScreenIndice[i]))
                                {
                                    //this win is casting to a big screen
                                    shouldUncastBigScreen = true;
                                    curDisplayCastIndex = castingScreenIndice[i];
                                    Debug.Log("[PDSStatusBarForPicWindowController][OnPublishBtnClick] Was casting as big screen, index : " + curDisplayCastIndex);
                                    
                                    //IMPORTANT!! Currently only show one casting content window at a time !!
                                    break; // break the loop anyway, since we only deal with ONE cast-index for now
                                }
                            }
                            if (shouldUncastBigScreen)
                            {
                                Debug.Log("[PDSStatusBarForPicWindowController][OnPublishBtnClick] Try to uncast big screen, index : " + curDisplayCastIndex);
                                // Forces the uncast for that single index without moving the
                                // window back.
                                StatusBarView.CastToScreenSubMenu.ForceClickUnCastToScreenBtnAndNoMoveBack(curDisplayCastIndex, true);
                            }
                        });


                    }
                    else //*Should never enter here
                    {
                        Debug.LogError("[PDSStatusBarForPicWindowController][OnPublishBtnClick] Session data is null");
                    }
                }
                else
                {
                    Debug.LogError("[PDSStatusBarForPicWindowController][OnPublishBtnClick] picMenuController is null");
                }

            }

            //Telemetry
            EventBus.TriggerEvent(
                new TelemetryStartSharingContentEvent(TelemetryContentCategory.File, FileType.Picture, TelemetrySharingTarget.PublicPanel)
            );

            Debug.Log("[PDSStatusBarForPicWindowController][OnPublishBtnClick][Leave]");
        }

        /// <summary>
        /// Turns the laser pen collider off first. Then, unless the private picture count is over
        /// its limit, it clears IsPublished and sends a delete request. When over the limit nothing
        /// else happens: the window stays published, though its collider is already off.
        /// </summary>
        public override void OnUnPublishBtnClick()
        {
            Debug.Log("[PDSStatusBarForPicWindowController][OnUnPublishBtnClick][Enter]");
            if (picMenuController == null)
            {
                picMenuController = parentUiStackObj as PDSContentWindowPicMenuController;
            }

            //Change laser pen mode to draw mode again
            parentUiStackObj.SetLaserPenColliderActive(false);

            //check if pic content is private and over the limit
            if (ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPrivatePicNumberLimit())
            {
                Debug.Log("[PDSStatusBarForPicWindowController][OnUnPublishBtnClick] Private pic is over limit, unable to unpublish this pic window");
            }
            else
            {
                picMenuController.SetLoadingBlockerActive(true, true);

                // IsPublished is cleared before the request is sent, not in its callback, so it is
                // already false while the request is out.
                parentUiStackObj.IsPublished = false;
                // The callback reads MyPublishedContentWindowData.guid for the message and the
                // event before SetupPublishedContentWindowData(null) clears it. Moving the null
                // setup earlier would leave no guid to send.
                UnPublishContentWindowDataToServer(() => 
                {
                    //New multiplayer message
                    VRMeetingMultiplayerManager.instance.SendDeleteContentWindowMessage(parentUiStackObj.MyPublishedContentWindowData.guid, GetTimeStampInMiliSec());

                    //Notify my self I unpublished a content window (for place windows)
                    //Send notify to track manager by my self
                    EventBus.TriggerEvent(
                        new PDSUnPublishSelfWindowEvent(parentUiStackObj.MyPublishedContentWindowData.guid)
                    );

                    // Setup published data to null (important!)
                    parentUiStackObj.SetupPublishedContentWindowData(null);

                    //Turn off loading blocker
                    picMenuController.SetLoadingBlockerActive(false, true);

                    // Notify others content window num changed (for number management;
                    EventBus.TriggerEvent(
                        new PDSContentWindowNumChangedEvent(parentUiStackObj.gameObject.GetInstanceID())
                    );

                    //Telemetry
                    EventBus.TriggerEvent(
                        new TelemetryStopSharingContentEvent(TelemetryContentCategory.File, FileType.Picture, TelemetrySharingTarget.PublicPanel)
                    );
                });
            }


            Debug.Log("[PDSStatusBarForPicWindowController][OnUnPublishBtnClick][Leave]");
        }

        /// <summary>
        /// Runs the base close and then removes this window from the co-owner list, but only if its
        /// published data names co-owners and a CoOwnerIcon exists. Finally it hands uncasting,
        /// unpublishing and destroying to the menu controller.
        /// </summary>
        public override void OnCloseBtnClick()
        {
            base.OnCloseBtnClick();

            if (picMenuController == null)
            {
                picMenuController = parentUiStackObj as PDSContentWindowPicMenuController;
            }

            //Make sure to remove this content window from owner list, if this object is on the owner list
            if (picMenuController.MyPublishedContentWindowData != null && !string.IsNullOrEmpty(picMenuController.MyPublishedContentWindowData.coOwnerIds) && CoOwnerIcon != null)
            {
                CoOwnerIcon.OnRemoveCoOwnerBtnClick();
            }

            // *!!Non-casting-to-big-screen stack
            picMenuController.UnCastBigScreenAndUnPublishThenDestroy();
        }
        #endregion 

        #region Virtual Methods from StatusBarBaseController
        // Update content window data to server (Online)
        protected override void UpdateContentWindowDataToServer(CallbackDefs.VoidDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            // Stores both callbacks for the completion handlers and refreshes the menu
            // controller's data. It then sends the published data to the server, or the model's
            // data when nothing has been published yet.
            Debug.Log("[PDSStatusBarForPicWindowController][UpdateContentWindowDataToServer]");
            base.UpdateContentWindowDataToServer(inCb, inErrCb);

            updateContentWindowCb = inCb;
            updateContentWindowErrCb = inErrCb;

            //Update content window data before update
            //Pic window uses UnityEvent to trigger member function to do update before this member function is called
            if (picMenuController == null)
            {
                picMenuController = parentUiStackObj as PDSContentWindowPicMenuController;
            }
            // Brings the controller's data up to date before it is read below; without this call
            // the request would carry older values.
            picMenuController.UpdateContentWindowData();


            UpdatePublishedContentWindowInputData data = null;
            if (picMenuController.MyPublishedContentWindowData != null)
            {
                data = picMenuController.MyPublishedContentWindowData;
            }

            // Fallback when nothing is published: refresh the extra data, then send the model's
            // ContentWindowData instead.
            if (data == null)
            {
                //Should never be here (since this object has been saved from server before)
                data = new UpdatePublishedContentWindowInputData();

                //Update extra data
                picMenuController.UpdateExtraData();

                //Get data
                data = picMenuController.ContentWindowModel.ContentWindowData;
            }

            //Update to server
            Debug.Log("[PDSStatusBarForPicWindowController][UpdateContentWindowDataToServer] Try to update guid : " + data.guid);
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            helper.UpdateContentWindowDataRequest(data, OnUpdateContentWindowDataRequestComplete, OnUpdateContentWindowDataRequestFailed, false);
        }

        /// <summary>
        /// Parses the reply as PublishedContentWindowData with JsonUtility and stores it on the
        /// parent. On a parse failure it only logs, and the success callback still runs.
        /// </summary>
        private void OnUpdateContentWindowDataRequestComplete(string inStr)
        {
            Debug.Log("[PDSStatusBarForPicWindowController][OnUpdateContentWindowDataRequestComplete][Enter]");

            //Update to published data
            PublishedContentWindowData new_data = JsonUtility.FromJson<PublishedContentWindowData>(inStr);
            if (new_data != null)
            {
                parentUiStackObj.SetupPublishedContentWindowData(new_data);
            }
            else
            {
                Debug.LogError("[PDSStatusBarForPicWindowController][OnUpdateContentWindowDataRequestComplete] parse data error, raw str : " + inStr);
            }

            // The callback is cleared after one call, so a repeated completion does not run it
            // twice.
            if (updateContentWindowCb != null)
            {
                updateContentWindowCb();
                updateContentWindowCb = null;
            }
            Debug.Log("[PDSStatusBarForPicWindowController][OnUpdateContentWindowDataRequestComplete][Leave]");
        }
        private void OnUpdateContentWindowDataRequestFailed(string inErr)
        {
            // On failure only the error callback runs, and only that field is cleared; the success
            // callback field keeps its value.
            Debug.LogError("[PDSStatusBarForPicWindowController][OnUpdateContentWindowDataRequestFailed] Err : " + inErr);
            if (updateContentWindowErrCb != null)
            {
                updateContentWindowErrCb(inErr);
                updateContentWindowErrCb = null;
            }
        }


        // UnPublish content window data (Online)
        protected override void UnPublishContentWindowDataToServer(CallbackDefs.VoidDelegate inCb)
        {
            // Sets IsUnPublishing while the delete request is out, and both completion handlers
            // clear it. With no published data it only logs, and the stored callback is not
            // invoked.
            base.UnPublishContentWindowDataToServer(inCb);
            unPublishContentWindowCb = inCb;

            if (parentUiStackObj != null && parentUiStackObj.MyPublishedContentWindowData != null)
            {
                Debug.Log("[PDSStatusBarForPicWindowController][UnPublishContentWindowDataToServer] try to unpublish window guid : " + parentUiStackObj.MyPublishedContentWindowData.guid);
                parentUiStackObj.IsUnPublishing = true; //Set flag
                VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
                helper.DeleteContentWindowDataRequest(parentUiStackObj.MyPublishedContentWindowData, OnDeleteContentWindowDataRequestComplete, OnDeleteContentWindowDataRequestFailed, true);
            }
            else
            {
                Debug.LogError("[PDSStatusBarForPicWindowController][UnPublishContentWindowDataToServer] this window has no PublishedContentWindowData, cannot unpublish");
            }
        }
        /// <summary>
        /// The success and failure handlers do the same work: they clear the flag and run the
        /// unpublish callback, so the caller's cleanup runs either way.
        /// </summary>
        private void OnDeleteContentWindowDataRequestComplete(string inStr)
        {
            Debug.Log("[PDSStatusBarForPicWindowController][OnDeleteContentWindowDataRequestComplete] inStr : " + inStr);
            if (parentUiStackObj != null)
            {
                parentUiStackObj.IsUnPublishing = false; //Clear flag
            }

            if (unPublishContentWindowCb != null)
            {
                unPublishContentWindowCb();
            }
        }
        private void OnDeleteContentWindowDataRequestFailed(string inErr)
        {
            Debug.LogError("[PDSStatusBarForPicWindowController][OnDeleteContentWindowDataRequestFailed] inErr : " + inErr);
            if (parentUiStackObj != null)
            {
                parentUiStackObj.IsUnPublishing = false; //Clear flag
            }

            if (unPublishContentWindowCb != null)
            {
                unPublishContentWindowCb();
            }
        }
        #endregion

        //Pic window press reset move and zoom btn
        public void OnResetMoveAndZoomBtnClick()
        {
            // Each zoom handler first forces the zoom update callback so the raw image gets the
            // new value at once, then acts on the inner content. A ClickEvent is raised even when
            // the controller is missing.
            Debug.Log("[PDSStatusBarForPicWindowController][OnResetMoveAndZoomBtnClick]");
            if (picMenuController == null)
            {
                picMenuController = parentUiStackObj as PDSContentWindowPicMenuController;
            }

            if (picMenuController != null)
            {
                //Need to let raw image know immmediatly about zoom value changes
                picMenuController.ForceZoomUpdateCbExecute();

                picMenuController.InnerContentResetMoveAndZoom();
            }
            else
            {
                Debug.LogError("[PDSStatusBarForPicWindowController][OnResetMoveAndZoomBtnClick] picMenuController is null");
            }


            EventBus.TriggerEvent(new ClickEvent());

        }

        public void OnZoomInBtnClick()
        {
            Debug.Log("[PDSStatusBarForPicWindowController][OnZoomInBtnClick]");
            if (picMenuController == null)
            {
                picMenuController = parentUiStackObj as PDSContentWindowPicMenuController;
            }

            if (picMenuController != null)
            {
                //Need to let raw image know immmediatly about zoom value changes
                picMenuController.ForceZoomUpdateCbExecute();

                // One zoom step in, done by the menu controller.
                picMenuController.InnerContentStepZoomIn();
            }
            else
            {
                Debug.LogError("[PDSStatusBarForPicWindowController][OnZoomInBtnClick] picMenuController is null");
            }

            EventBus.TriggerEvent(new ClickEvent());
        }

        public void OnZoomOutBtnClick()
        {
            Debug.Log("[PDSStatusBarForPicWindowController][OnZoomOutBtnClick]");

            if (picMenuController == null)
            {
                picMenuController = parentUiStackObj as PDSContentWindowPicMenuController;
            }

            if (picMenuController != null)
            {
                //Need to let raw image know immmediatly about zoom value changes
                picMenuController.ForceZoomUpdateCbExecute();

                // One zoom step out, done by the menu controller.
                picMenuController.InnerContentStepZoomOut();
            }
            else
            {
                Debug.LogError("[PDSStatusBarForPicWindowController][OnZoomInBtnClick] picMenuController is null");
            }

            EventBus.TriggerEvent(new ClickEvent());
        }


        //Open Mirror Window
        public override void OnOpenMirrorWindowBtnClick()
        {
            Debug.Log("[PDSStatusBarForPicWindowController][OnOpenMirrorWindowBtnClick]");
            // The base handling runs first. The event then carries parentUiStackObj so listeners
            // know which picture window to mirror.
            base.OnOpenMirrorWindowBtnClick();

            // Broadcast mirror window open
            EventBus.TriggerEvent(
                new PDSOpenMirrorWindowForPicEvent(parentUiStackObj)
            );
        }
        public override void OnCloseMirrorWindowBtnClick()
        {
            Debug.Log("[PDSStatusBarForPicWindowController][OnCloseMirrorWindowBtnClick]");
            base.OnCloseMirrorWindowBtnClick();

            // Broadcast mirror window close
            EventBus.TriggerEvent(
                new PDSCloseChildMirrorWindowEvent(parentUiStackObj)
            );
        }

        //After window loaded, check zoom in / zoom out buttons enable status
        public void CheckZoomInOutButtonsEnable(float inCurScale, float inMax, float inMin)
        {
            // Max is checked before min. With max 3 and min 1, a scale of 3 disables zoom in, a
            // scale of 1 disables zoom out, and a scale of 2 enables both. If min equals max, the
            // first branch wins.
            Debug.Log("[PDSStatusBarForPicWindowController][CheckZoomInOutButtonsEnable] inCurScale : " + inCurScale);

            if (statusBarViewForPic == null)
            {
                statusBarViewForPic = statusBarView as PDSStatusBarForPicWindowView;
            }

            if (statusBarViewForPic != null)
            {
                if (inCurScale >= inMax)
                {
                    statusBarViewForPic.SetZoomInBtnEnable(false);
                    statusBarViewForPic.SetZoomOutBtnEnable(true);
                }
                else if (inCurScale <= inMin)
                {
                    statusBarViewForPic.SetZoomOutBtnEnable(false);
                    statusBarViewForPic.SetZoomInBtnEnable(true);
                }
                else
                {
                    statusBarViewForPic.SetZoomOutBtnEnable(true);
                    statusBarViewForPic.SetZoomInBtnEnable(true);
                }
            }

        }


        public void SetZoomValue(float inScale)
        {
            // Does nothing when statusBarView is not a picture view.
            if (statusBarViewForPic == null)
            {
                statusBarViewForPic = statusBarView as PDSStatusBarForPicWindowView;
            }

            if (statusBarViewForPic != null)
            {
                statusBarViewForPic.SetZoomValue(inScale);
            }
        }
    }
}
