using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Data;
using VRMeeting.Multiplayer;
using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.PDS.UI.Panel
{
    /// <summary>
    /// The status bar of a movie window: publish and unpublish go through the window (its stream and player state),
    /// the bar sends the window's published data to the web service.
    /// </summary>
    public class PDSStatusBarForMovWindowController : PDSStatusBarBaseController
    {
        private PDSContentWindowMovMenuController movMenuController;

        private bool isImmediately = false;

        private PDSContentWindowMovMenuController MovMenuController
        {
            get
            {
                if (null == movMenuController)
                {
                    movMenuController = parentUiStackObj as PDSContentWindowMovMenuController;
                }
                return movMenuController;
            }
        }

        public override void OnPublishBtnClick()
        {
            Debug.Log("[PDSStatusBarForMovWindowController][OnPublishBtnClick]");
            if (null == MovMenuController)
            {
                Debug.LogError("[PDSStatusBarForMovWindowController][OnPublishBtnClick] movMenuController is null");
                return;
            }
            MovMenuController.PublishWindow();
            statusBarView.OnPublishBtnClick();
        }

        public override void OnUnPublishBtnClick()
        {
            Debug.Log("[PDSStatusBarForMovWindowController][OnUnPublishBtnClick]");
            if (null == MovMenuController)
            {
                return;
            }
            MovMenuController.UnPublishWindow();
        }

        public override void OnCloseBtnClick()
        {
            base.OnCloseBtnClick();
            if (null != MovMenuController)
            {
                MovMenuController.CloseImp();
            }
        }

        /// <summary>
        /// Sends the window's published data (as the window set it) to the web service (at once when isImmediately,
        /// else with the next batch of requests), then tells the others.
        /// </summary>
        public void UpdateDataToServer(CallbackDefs.VoidDelegate inCb, CallbackDefs.StringDelegate inErrCb, bool isImmediately = false)
        {
            this.isImmediately = isImmediately;
            UpdateContentWindowDataToServer(new CallbackDefs.VoidDelegate(() =>
            {
                if (null != parentUiStackObj
                    && parentUiStackObj.MyPublishedContentWindowData != null
                    && !string.IsNullOrEmpty(parentUiStackObj.MyPublishedContentWindowData.guid))
                {
                    VRMeetingMultiplayerManager.instance.SendPublishNewContentWindowMessage(parentUiStackObj.MyPublishedContentWindowData.guid);
                }
                inCb?.Invoke();
            }), inErrCb);
        }

        protected override void UpdateContentWindowDataToServer(CallbackDefs.VoidDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            base.UpdateContentWindowDataToServer(inCb, inErrCb);

            parentUiStackObj.RecordTransformAndUpdateToPublishedContentWindowData();
            UpdatePublishedContentWindowInputData data = parentUiStackObj.MyPublishedContentWindowData;
            if (data == null)
            {
                OnUpdateContentWindowDataRequestFailed("this window has no published data", inErrCb);
                return;
            }
            // The owner stays the one the window's publish gave it: a co-owner's change does not take the window over.
            VrMeetingWebServiceHelper vmwsh = new VrMeetingWebServiceHelper();
            vmwsh.UpdateContentWindowDataRequest(data,
                inStr => OnUpdateContentWindowDataRequestComplete(inStr, inCb),
                inErr => OnUpdateContentWindowDataRequestFailed(inErr, inErrCb),
                isImmediately);
            isImmediately = false;
        }

        // Each request answers its own caller: a second request sent before the first's answer takes no callback from it.
        private void OnUpdateContentWindowDataRequestComplete(string inStr, CallbackDefs.VoidDelegate cb)
        {
            PublishedContentWindowData publishedFwData = JsonUtility.FromJson<PublishedContentWindowData>(inStr);
            if (publishedFwData != null)
            {
                parentUiStackObj.SetupPublishedContentWindowData(publishedFwData);
            }
            else
            {
                Debug.LogError("[PDSStatusBarForMovWindowController][OnUpdateContentWindowDataRequestComplete] parse data error, raw str : " + inStr);
            }
            cb?.Invoke();
        }

        private void OnUpdateContentWindowDataRequestFailed(string inErr, CallbackDefs.StringDelegate cb)
        {
            Debug.LogError("[PDSStatusBarForMovWindowController][OnUpdateContentWindowDataRequestFailed] Err : " + inErr);
            cb?.Invoke(inErr);
        }
    }
}
