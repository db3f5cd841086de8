/*
 * Drives the status bar of a presentation content window: page navigation, publish and unpublish,
 * closing, and opening or closing presentation and mirror windows. Most buttons forward to the ppt
 * menu controller and then raise a ClickEvent. That controller is cached from the parent stack
 * object in Awake and recast wherever it may still be null. Updating window data stores the
 * caller's success and error callbacks in fields and fires each once from the request completion
 * handlers. Closing, giving up control and destroying this object all raise the close-presentation
 * event for the parent.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Data;
using VRMeeting.Events.PDS.UI;
using VRMeeting.Events.PDS.UI.FloatingUi;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;
using VRMeeting.Multiplayer;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Telemetry;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSStatusBarForPptWindowController : PDSStatusBarBaseController
    {
        /// <summary>
        /// Cast of parentUiStackObj taken in Awake. It is null if the parent is not a ppt menu
        /// controller, which is why the page handlers check it before use.
        /// </summary>
        private PDSContentWindowPptMenuController pptMenuController;
        private CallbackDefs.VoidDelegate updateContentWindowCb;
        private CallbackDefs.StringDelegate updateContentWindowErrCb;


        /// <summary>
        /// Caches the menu controller once after the base Awake; a failed cast is only logged.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            pptMenuController = parentUiStackObj as PDSContentWindowPptMenuController;
            if (pptMenuController == null)
            {
                Debug.LogError("[PDSStatusBarForPptWindowController][Awake] Unable to get pptMenuController");
            }
        }


        #region Event Handlers
        /// <summary>
        /// The page handlers forward to the controller when it is present and always raise a
        /// ClickEvent.
        /// </summary>
        public void OnNextPageBtnClick()
        {
            Debug.Log("[PDSStatusBarForPptWindowController][OnNextPageBtnClick]");

            if (pptMenuController != null)
            {
                pptMenuController.ShowNextPage();
            }
            else
            {
                Debug.LogError("[PDSStatusBarForPptWindowController][OnNextPageBtnClick] Unable to get pptMenuController");
            }

            //notify others we have clicked (by any hand)
            EventBus.TriggerEvent(
                new ClickEvent()
            );
        }


        public void OnPreviousPageBtnClick()
        {
            Debug.Log("[PDSStatusBarForPdfWindowController][OnPreviousPageBtnClick]");

            if (pptMenuController != null)
            {
                pptMenuController.ShowPreviousPage();
            }
            else
            {
                Debug.LogError("[PDSStatusBarForPptWindowController][OnPreviousPageBtnClick] Unable to get pptMenuController");
            }

            //notify others we have clicked (by any hand)
            EventBus.TriggerEvent(
                new ClickEvent()
            );
        }

        public void OnReloadPageBtnClick()
        {
            Debug.Log("[PDSStatusBarForPdfWindowController][OnReloadPageBtnClick]");

            if (pptMenuController != null)
            {
                pptMenuController.ReplayCurrentPage();
            }
            else
            {
                Debug.LogError("[PDSStatusBarForPptWindowController][OnReloadPageBtnClick] Unable to get pptMenuController");
            }

            //notify others we have clicked (by any hand)
            EventBus.TriggerEvent(
                new ClickEvent()
            );
        }

        /// <summary>
        /// Publishing is left entirely to the menu controller. This bar adds the click event and
        /// the start-sharing telemetry event, and raises both even without a controller.
        /// </summary>
        public override void OnPublishBtnClick()
        {
            Debug.Log("[PDSStatusBarForPptWindowController][OnPublishBtnClick]");

            if (pptMenuController != null)
            {
                pptMenuController.PublishWindow();
            }

            //notify others we have clicked (by any hand)
            EventBus.TriggerEvent(
                new ClickEvent()
            );

            //Telemetry
            EventBus.TriggerEvent(
                new TelemetryStartSharingContentEvent(TelemetryContentCategory.File, FileType.PowerPoint, TelemetrySharingTarget.PublicPanel)
            );
        }

        /// <summary>
        /// Returns early when the controller is missing, before touching the laser pen. Otherwise
        /// it turns the collider off and unpublishes, unless the private ppt count is over its
        /// limit; in that case the window stays published.
        /// </summary>
        public override void OnUnPublishBtnClick()
        {
            Debug.Log("[PDSStatusBarForPptWindowController][OnUnPublishBtnClick]");

            if (pptMenuController == null)
            {
                pptMenuController = parentUiStackObj as PDSContentWindowPptMenuController;
            }

            //We may not have pptMenuController when user click X & A simultaneously
            if (pptMenuController == null)
            {
                Debug.LogError("[PDSStatusBarForPptWindowController][OnUnPublishBtnClick] pptMenuController is null");
                return;
            }

            //Change laser pen mode to draw mode again
            parentUiStackObj.SetLaserPenColliderActive(false);


            //check if ppt content is private and over the limit
            if (ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPrivatePptNumberLimit())
            {
                Debug.Log("[PDSStatusBarForPptWindowController][OnUnPublishBtnClick] Private ppt is over limit, unable to unpublish this ppt window");

                //*Ppt num is over the limit, client must particpitate into a big screen
                //*Normally we can see this block's loading blocker at this time, so don't worry the unpublish button may be pressed
            }
            else
            {
                pptMenuController.UnPublishWindow();
            }

            //notify others we have clicked (by any hand)
            EventBus.TriggerEvent(
                new ClickEvent()
            );
        }

        #endregion


        #region Private functions
        /// <summary>
        /// Stores both callbacks for the completion handlers below and has the controller record
        /// its transform into the published data. It then sends that data, or the model's data when
        /// none is published.
        /// </summary>
        protected override void UpdateContentWindowDataToServer(CallbackDefs.VoidDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            base.UpdateContentWindowDataToServer(inCb, inErrCb);

            updateContentWindowCb = inCb;
            updateContentWindowErrCb = inErrCb;

            if (pptMenuController == null)
            {
                pptMenuController = parentUiStackObj as PDSContentWindowPptMenuController;
            }

            //important!!
            pptMenuController.RecordTransformAndUpdateToPublishedContentWindowData();


            // The data is read after the transform was recorded, so the request carries the latest
            // values.
            UpdatePublishedContentWindowInputData data = null;
            if (pptMenuController.MyPublishedContentWindowData != null)
            {
                data = pptMenuController.MyPublishedContentWindowData;
            }

            if (data == null)
            {
                //Should never be here (since this object has been saved from server before)
                data = new UpdatePublishedContentWindowInputData();
                data = pptMenuController.ContentWindowModel.ContentWindowData;
            }

            //Update to server
            Debug.Log("[PDSStatusBarForPptWindowController][UpdateContentWindowDataToServer] Try to update guid : " + data.guid);
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            helper.UpdateContentWindowDataRequest(data, OnUpdateContentWindowDataRequestComplete, OnUpdateContentWindowDataRequestFailed, false);
        }

        /// <summary>
        /// A parse failure only logs. The success callback still runs once and is then cleared.
        /// </summary>
        private void OnUpdateContentWindowDataRequestComplete(string inStr)
        {
            Debug.Log("[PDSStatusBarForPptWindowController][OnUpdateContentWindowDataRequestComplete][Enter]");

            //Update to published data
            PublishedContentWindowData new_data = JsonUtility.FromJson<PublishedContentWindowData>(inStr);
            if (new_data != null)
            {
                parentUiStackObj.SetupPublishedContentWindowData(new_data);
            }
            else
            {
                Debug.LogError("[PDSStatusBarForPptWindowController][OnUpdateContentWindowDataRequestComplete] parse data error, raw str : " + inStr);
            }

            if (updateContentWindowCb != null)
            {
                updateContentWindowCb();
                updateContentWindowCb = null;
            }
            Debug.Log("[PDSStatusBarForPptWindowController][OnUpdateContentWindowDataRequestComplete][Leave]");
        }
        /// <summary>
        /// Only the error callback runs on failure, and then it is cleared.
        /// </summary>
        private void OnUpdateContentWindowDataRequestFailed(string inErr)
        {
            Debug.LogError("[PDSStatusBarForPptWindowController][OnUpdateContentWindowDataRequestFailed] Err : " + inErr);
            if (updateContentWindowErrCb != null)
            {
                updateContentWindowErrCb(inErr);
                updateContentWindowErrCb = null;
            }
        }


        //Open Presentation Window
        public void OnOpenPresentationWindowBtnClick()
        {
            // Opening only raises the event with parentUiStackObj; listeners do the actual work.
            Debug.Log("[PDSStatusBarForPptWindowController][OnOpenPresentationWindowBtnClick][Enter]");

            // Broadcast presentation window open
            EventBus.TriggerEvent(
                new PDSOpenPresentationWindowEvent(parentUiStackObj)
            );

            Debug.Log("[PDSStatusBarForPptWindowController][OnOpenPresentationWindowBtnClick][Leave]");
        }
        public override void OnClosePresentationWindowBtnClick()
        {
            Debug.Log("[PDSStatusBarForPptWindowController][OnClosePresentationWindowBtnClick][Enter]");

            // Broadcast presentation window close
            EventBus.TriggerEvent(
                new PDSCloseChildPresentationWindowEvent(parentUiStackObj)
            );

            Debug.Log("[PDSStatusBarForPptWindowController][OnClosePresentationWindowBtnClick][Leave]");
        }
        #endregion

        #region Close btn, Request control btn, Open mirror window btn events
        /// <summary>
        /// Order of steps: base close, close the presentation window, leave the co-owner list if
        /// the published data names co-owners, unpublish, then the controller's own close. The
        /// click event fires even when the controller is missing.
        /// </summary>
        public override void OnCloseBtnClick()
        {
            Debug.Log("[PDSStatusBarForPptWindowController][OnCloseBtnClick]");
            base.OnCloseBtnClick();

            OnClosePresentationWindowBtnClick();

            if (pptMenuController != null)
            {
                //Make sure to remove this content window from owner list, if this object is on the owner list
                if (pptMenuController.MyPublishedContentWindowData != null && !string.IsNullOrEmpty(pptMenuController.MyPublishedContentWindowData.coOwnerIds) && CoOwnerIcon != null)
                {
                    CoOwnerIcon.OnRemoveCoOwnerBtnClick();
                }

                pptMenuController.UnPublishWindow();
                pptMenuController.OnClose();
            }

            //notify others we have clicked (by any hand)
            EventBus.TriggerEvent(
                new ClickEvent()
            );
        }

        //Open Mirror Window
        public override void OnOpenMirrorWindowBtnClick()
        {
            Debug.Log("[PDSStatusBarForPptWindowController][OnOpenMirrorWindowBtnClick]");
            base.OnOpenMirrorWindowBtnClick();

            // Broadcast mirror window open
            EventBus.TriggerEvent(
                new PDSOpenMirrorWindowForPptEvent(parentUiStackObj)
            );
        }
        public override void OnCloseMirrorWindowBtnClick()
        {
            Debug.Log("[PDSStatusBarForPptWindowController][OnCloseMirrorWindowBtnClick]");
            base.OnCloseMirrorWindowBtnClick();

            // Broadcast mirror window close
            EventBus.TriggerEvent(
                new PDSCloseChildMirrorWindowEvent(parentUiStackObj)
            );
        }

        //Call this function from outside to set SetOpenPresentationWindowBtn (After this PPT window is loaded by user )
        public void SwitchToOpenPresentationWindowBtn()
        {
            // Only acts when the view is a ppt view; any other view is ignored.
            PDSStatusBarForPptWindowView statusBarViewForPpt = statusBarView as PDSStatusBarForPptWindowView;
            if (statusBarViewForPpt != null)
            {
                statusBarViewForPpt.SwitchToOpenPresentationWindowBtn();
            }
        }

        public override void OnUnrequestControlBtnClick()
        {
            // The presentation window is closed before control is given up.
            Debug.Log("[PDSStatusBarForPptWindowController][OnUnrequestControlBtnClick]");
            OnClosePresentationWindowBtnClick();
            base.OnUnrequestControlBtnClick();
        }
        #endregion 


        #region Destroy
        protected override void OnDestroy()
        {
            Debug.Log("[PDSStatusBarForPptWindowController][OnDestroy][Enter]");
            // Also raises the close-presentation event on destroy, after base cleanup, so
            // listeners can close any child presentation window of this parent.
            base.OnDestroy();
            EventBus.TriggerEvent(
                new PDSCloseChildPresentationWindowEvent(parentUiStackObj)
            );
            Debug.Log("[PDSStatusBarForPptWindowController][OnDestroy][Leave]");
        }
        #endregion 
    }
}
