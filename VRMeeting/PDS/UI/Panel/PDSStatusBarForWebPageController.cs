/*
 * Drives a web page window's status bar: the publish, unpublish and close clicks are passed to the
 * window's menu controller, which the bar finds lazily from its parent. A cast check can refuse
 * casting when the user's paid type has reached its cast limit. Saving is chained in a fixed
 * order: the window's published data is refreshed, posted to the web service, and the reply is
 * written back to the window. Only after that reply is the publish message sent to the other
 * players, and the caller's callback runs last.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Data;
using VRMeeting.Multiplayer;
using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.PDS.UI.Panel
{
    /// <summary>
    /// The status bar of a web page window: publish and unpublish go through the window (its page and stream data),
    /// the bar sends the window's published data to the web service (the movie window's bar sends its window's the same way).
    /// </summary>
    public class PDSStatusBarForWebPageController : PDSStatusBarBaseController
    {
        /// <summary>
        /// Cached menu controller, filled on first read of WebPageMenuController.
        /// </summary>
        private PDSContentWindowWebPageMenuController webPageMenuController;

        /// <summary>
        /// One-shot flag: UpdateDataToServer sets it for the next request, because the overridden
        /// method has no parameter to carry it.
        /// </summary>
        private bool isImmediately = false;

        private PDSContentWindowWebPageMenuController WebPageMenuController
        {
            get
            {
                if (null == webPageMenuController)
                {
                    // The `as` cast gives null when the parent is another kind of window, so the
                    // lookup is retried on every read until it succeeds.
                    webPageMenuController = parentUiStackObj as PDSContentWindowWebPageMenuController;
                }
                return webPageMenuController;
            }
        }

        public override void OnPublishBtnClick()
        {
            Debug.Log("[PDSStatusBarForWebPageController][OnPublishBtnClick]");
            // With no menu controller the click is logged and dropped, and the bar's view is left
            // unchanged as well.
            if (null == WebPageMenuController)
            {
                Debug.LogError("[PDSStatusBarForWebPageController][OnPublishBtnClick] webPageMenuController is null");
                return;
            }
            // The window publishes before the view updates, so the view never shows a publish the
            // window did not start.
            WebPageMenuController.PublishWebView();
            statusBarView.OnPublishBtnClick();
        }

        public override void OnUnPublishBtnClick()
        {
            Debug.Log("[PDSStatusBarForWebPageController][OnUnPublishBtnClick]");
            if (null == WebPageMenuController)
            {
                return;
            }
            WebPageMenuController.UnPublishWebView();
        }

        public override void OnCloseBtnClick()
        {
            // The base close runs first, then the window closes its own content.
            base.OnCloseBtnClick();
            if (null != WebPageMenuController)
            {
                WebPageMenuController.CloseImp();
            }
        }

        /// <summary>
        /// Whether the window may be cast now (a free account's cast limit refuses it).
        /// </summary>
        public bool CastToScreen(int inScreenIndex = 0, VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb = null, CallbackDefs.StringDelegate inErrCb = null)
        {
            Debug.Log("PDSStatusBarForWebPageController::CastToScreen now paidType:" + VRMeetingDataManager.instance.UsersData.Me.UserPaidType.ToString());
            // Only the XR_Suite paid type is limited: casting is refused when that user has
            // reached the limit, and every other paid type gets true.
            if (VRMeetingDataManager.instance.UsersData.Me.UserPaidType == ESyncPaidType.XR_Suite
                && CastDataLimited.Instance.IsReachLimited() == true)
            {
                // Closes the cast sub-menu so the refused choice is no longer shown.
                statusBarView.OnCloseCastToBigScreenSubMenuClick();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the window's published data (as the window set it) to the web service (at once when isImmediately,
        /// else with the next batch of requests), then tells the others.
        /// </summary>
        public void UpdateDataToServer(Action inCb, CallbackDefs.StringDelegate inErrCb, bool isImmediately = false)
        {
            // Read and cleared inside UpdateContentWindowDataToServer.
            this.isImmediately = isImmediately;
            UpdateContentWindowDataToServer(new CallbackDefs.VoidDelegate(() =>
            {
                // The other players are only told when the data has a non-empty guid, but inCb
                // runs either way.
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

            // The published data is refreshed from the window before it is read, so the request
            // carries the window's current state.
            parentUiStackObj.RecordTransformAndUpdateToPublishedContentWindowData();
            UpdatePublishedContentWindowInputData data = parentUiStackObj.MyPublishedContentWindowData;
            if (data == null)
            {
                // With no published data, no request is sent and the caller only gets this error.
                OnUpdateContentWindowDataRequestFailed("this window has no published data", inErrCb);
                return;
            }
            // The owner stays the one the window's publish gave it: a co-owner's change does not take the window over.
            VrMeetingWebServiceHelper vmwsh = new VrMeetingWebServiceHelper();
            vmwsh.UpdateContentWindowDataRequest(data,
                inStr => OnUpdateContentWindowDataRequestComplete(inStr, inCb),
                inErr => OnUpdateContentWindowDataRequestFailed(inErr, inErrCb),
                isImmediately);
            // Cleared after sending, so later calls go with the next batch unless they ask again.
            isImmediately = false;
        }

        // Each request answers its own caller: a second request sent before the first's answer takes no callback from it.
        private void OnUpdateContentWindowDataRequestComplete(string inStr, CallbackDefs.VoidDelegate cb)
        {
            // The reply JSON is parsed back into the window's published data.
            PublishedContentWindowData publishedFwData = JsonUtility.FromJson<PublishedContentWindowData>(inStr);
            if (publishedFwData != null)
            {
                // The window takes the server's version of its data.
                parentUiStackObj.SetupPublishedContentWindowData(publishedFwData);
            }
            else
            {
                // A reply that cannot be parsed is only logged, and the success callback below
                // still runs.
                Debug.LogError("[" + GetType().Name + "][OnUpdateContentWindowDataRequestComplete] parse data error, raw str : " + inStr);
            }
            cb?.Invoke();
        }

        private void OnUpdateContentWindowDataRequestFailed(string inErr, CallbackDefs.StringDelegate cb)
        {
            Debug.LogError("[" + GetType().Name + "][OnUpdateContentWindowDataRequestFailed] Err : " + inErr);
            // The error text is passed through unchanged to the caller.
            cb?.Invoke(inErr);
        }
    }
}
