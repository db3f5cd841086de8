/*
 * Publishes a virtual desktop window to the room and takes it back. Publishing checks the
 * published count limit and, for XR_Suite users, the cast data limit, then sends the window data
 * with a virtual desktop package to the web service. The reply stores the published data and
 * starts image sending before the caller's callback tells the other players. Unpublishing deletes
 * the data on the service, then tells the others, stops images and clears the published data. A
 * two hour timer and the cast limit both end sharing through UnPublishAndCast.
 */
namespace VRMeeting.PDS.UI.Panel
{
    using CommonComponent;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using VRMeeting.Data;
    using VRMeeting.Events.TelemetryEvents;
    using VRMeeting.Events.UI;
    using VRMeeting.Events.PDS.UI;
    using VRMeeting.Events.PDS.UI.ContentWindow;
    using VRMeeting.Events.PDS.UI.FloatingUi;
    using VRMeeting.Multiplayer;
    // using VRMeeting.PDS.Metadata;
    using VRMeeting.PDS.UI;
    using VRMeeting.PDS.UI.ContentWindow;
    using VRMeeting.RemoteDesktop;

    /// <summary>
    /// Pending web callbacks are kept in fields because the requests report to fixed member
    /// handlers, so only the latest call's callbacks are kept.
    /// </summary>
    public class PDSStatusBarForVirtualDesktopController : PDSStatusBarBaseController
    {
        #region Serialize field
        /// <summary>
        /// Shown by StartHideMsgCountDown when the cast data limit is reached and hidden again 10
        /// seconds later.
        /// </summary>
        [SerializeField]
        private GameObject reachCastLimitedMsg;

        #endregion //Serialize field

        /// <summary>
        /// Cast lazily from parentUiStackObj by most methods; OnUnPublishBtnClick and
        /// UnPublishAndCast read it without casting, so one of the others must have set it first.
        /// </summary>
        private PDSContentWindowVirtualDesktopMenuController virtualDesktopMenuController;

        /// <summary>
        /// The two hour sharing timer; at most one runs, since every start stops the previous one.
        /// </summary>
        private Coroutine countDownForPreventIdleCoroutine;
        /// <summary>
        /// Hides reachCastLimitedMsg; it is restarted on each new limit hit, so the message stays
        /// 10 seconds after the latest one.
        /// </summary>
        private Coroutine countDownLimistedMsgCoroutine;

        private CallbackDefs.VoidDelegate updateContentWindowCb;
        private CallbackDefs.StringDelegate updateContentWindowErrCb;

        /// <summary>
        /// Unlike the update callbacks, it is not cleared after use.
        /// </summary>
        private CallbackDefs.VoidDelegate unPublishContentWindowCb;

        public override void OnPublishBtnClick()
        {
            Debug.Log("[PDSStatusBarForVirtualDesktopController][OnPublishBtnClick][Enter]");

            // The timer is restarted before any check; the limit paths below stop it again.
            if (countDownForPreventIdleCoroutine != null)
            {
                StopCoroutine(countDownForPreventIdleCoroutine);
                countDownForPreventIdleCoroutine = null;
            }
            countDownForPreventIdleCoroutine = StartCoroutine(CountDownForPreventIdle());

            // The press counts as an unpublish when the window is already published and owned by
            // this user; such a press passes even when IsOverPublishedWpVdNumberLimit is true.
            bool isUnPublish = false;
            if (parentUiStackObj.IsPublished
                && parentUiStackObj.MyPublishedContentWindowData != null
                && parentUiStackObj.MyPublishedContentWindowData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                )
            {
                isUnPublish = true;
            }
            if (!ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPublishedWpVdNumberLimit() || isUnPublish)
            {
                Debug.Log("[PDSStatusBarForVirtualDesktopController][OnPublishBtnClick] Try to publish");
                if (null != parentUiStackObj)
                {
                    if (null == virtualDesktopMenuController)
                    {
                        virtualDesktopMenuController = parentUiStackObj as PDSContentWindowVirtualDesktopMenuController;
                    }
                    if (null != virtualDesktopMenuController)
                    {
                        // XR_Suite users publishing an unpublished window go through the cast data
                        // check, given OnReachLimited as its handler. When it reports the limit,
                        // the view is told SetNotSwitchToUnPublishOnce and the timer stops. The
                        // method then returns before the view's publish click and the telemetry
                        // event.
                        if (VRMeetingDataManager.instance.UsersData.Me.UserPaidType == ESyncPaidType.XR_Suite
                            && !parentUiStackObj.IsPublished
                            && CastDataLimited.Instance.CheckReachDataLimitedAndStartCountDown(OnReachLimited) == true)
                        {
                            ((PDSStatusBarForVirtualDesktopView)statusBarView).SetNotSwitchToUnPublishOnce();
                            StopCountDownForPreventIdle();
                            return;
                        }
                        // The right-hand drag start is raised before the request is sent.
                        EventBus.TriggerEvent(new VRMeeting.Events.PDS.UI.PDSStartDraggingStackUiEvent(parentUiStackObj, Hand.RIGHT));

                        if (null != VRMeetingDataManager.instance.SessionData
                            && null != VRMeetingDataManager.instance.SessionData.CurrentFileRoomData)
                        {
                            // The blocker covers the window until the request ends; both callbacks
                            // turn it off.
                            virtualDesktopMenuController.SetLoadingBlockerActive(true, true);

                            // UseAgora is set before the request because
                            // UpdateContentWindowDataToServer packs it into the local monitor's
                            // generic data.
                            virtualDesktopMenuController.UseAgora = true; // Unify to room vide

                            // The success callback runs from
                            // OnUpdateContentWindowDataRequestComplete after that handler has
                            // stored the published data and, for a local monitor, started sending
                            // images; only then are the others told by guid and IsPublished set.
                            UpdateContentWindowDataToServer(new CallbackDefs.VoidDelegate(() =>
                            {
                                if (null != parentUiStackObj
                                && parentUiStackObj.MyPublishedContentWindowData != null
                                && !string.IsNullOrEmpty(parentUiStackObj.MyPublishedContentWindowData.guid))
                                {
                                    Debug.Log("[PDSStatusBarForVirtualDesktopController][OnPublishBtnClick] Tell others I published window, guid : " + parentUiStackObj.MyPublishedContentWindowData.guid);
                                    VRMeetingMultiplayerManager.instance.SendPublishNewContentWindowMessage(parentUiStackObj.MyPublishedContentWindowData.guid);
                                }

                                parentUiStackObj.IsPublished = true;
                                virtualDesktopMenuController.SetLoadingBlockerActive(false, true);

                                if (parentUiStackObj.MyPublishedContentWindowData != null)
                                {
                                    EventBus.TriggerEvent(new PDSPublishSelfWindowEvent(parentUiStackObj.MyPublishedContentWindowData.guid));
                                }
                                EventBus.TriggerEvent(new PDSContentWindowNumChangedEvent(parentUiStackObj.MyGameObject.GetInstanceID()));

                                // The laser pen collider turns on only once publishing succeeds;
                                // unpublish turns it off before its request.
                                parentUiStackObj.SetLaserPenColliderActive(true);

                            }),
                            new CallbackDefs.StringDelegate((inErr) =>
                            {
                                Debug.LogError("[PDSStatusBarForVirtualDesktopController][OnPublishBtnClick] Error : " + inErr);
                                StopCountDownForPreventIdle();
                                statusBarView.SwitchToPublishBtn();

                                statusBarView.OnCloseCastToBigScreenSubMenuClick();

                                virtualDesktopMenuController.SetLoadingBlockerActive(false, true);

                                bool isCasting = false;
                                int castingIndex = -1;
                                // Only the first index still casting to a big screen is
                                // force-uncast: with indices [2, 5] where only 5 is casting, 5 is
                                // uncast and the loop stops.
                                List<int> castingIndice = virtualDesktopMenuController.GetCastingToBigScreenIndice();
                                for (int i = 0; i < castingIndice.Count; i++)
                                {
                                    if (virtualDesktopMenuController.IsCastingToBigScreen(castingIndice[i]))
                                    {
                                        isCasting = true;
                                        castingIndex = castingIndice[i];
                                        Debug.Log("[PDSStatusBarForVirtualDesktopController][OnPublishBtnClick] Was casting as big screen, index : " + castingIndex);
                                        break;
                                    }
                                }

                                if (isCasting)
                                {
                                    Debug.Log("[PDSStatusBarForVirtualDesktopController][OnPublishBtnClick] Try to uncast big screen, index : " + castingIndex);
                                    StatusBarView.CastToScreenSubMenu.ForceClickUnCastToScreenBtnAndNoMoveBack(castingIndex, true);
                                }
                            }));
                        }
                        else
                        {
                            Debug.LogError("[PDSStatusBarForVirtualDesktopController][OnPublishBtnClick] Session data is null");
                            StopCountDownForPreventIdle();
                        }
                    }
                    else
                    {
                        Debug.LogError("[PDSStatusBarForVirtualDesktopController][OnPublishBtnClick] virtualDesktopMenuController is null");
                    }
                }

                // The view's publish click runs on every path through this branch except the
                // XR_Suite early return, including when the menu controller or the session data is
                // missing.
                statusBarView.OnPublishBtnClick();
            }
            else
            {
                // Over the limit, the menu controller runs its own limit check and the timer
                // started above is stopped.
                if (null == virtualDesktopMenuController)
                {
                    virtualDesktopMenuController = parentUiStackObj as PDSContentWindowVirtualDesktopMenuController;
                }
                if (null != virtualDesktopMenuController)
                {
                    virtualDesktopMenuController.CheckPublishWpVdNumberLimit();
                }
                else
                {
                    Debug.LogError("[PDSStatusBarForVirtualDesktopController][OnPublishBtnClick] virtualDesktopMenuController is null");
                }
                Debug.Log("[PDSStatusBarForVirtualDesktopController][OnPublishBtnClick] Publish window over limititation ");
                StopCountDownForPreventIdle();
            }

            // The start-sharing telemetry is raised on both branches, over the limit too; only the
            // XR_Suite early return skips it.
            EventBus.TriggerEvent(new TelemetryStartSharingContentEvent(Telemetry.TelemetryContentCategory.VirtualDesktop, FileType.VirtualDesktop, TelemetrySharingTarget.PublicPanel));
            Debug.Log("[PDSStatusBarForVirtualDesktopController][OnPublishBtnClick][Leave]");
        }

        /// <summary>
        /// Called on the failure and limit paths of publishing, so the two hour timer does not keep
        /// running after a refused publish.
        /// </summary>
        private void StopCountDownForPreventIdle()
        {
            if (countDownForPreventIdleCoroutine != null)
            {
                StopCoroutine(countDownForPreventIdleCoroutine);
                countDownForPreventIdleCoroutine = null;
            }
        }

        private IEnumerator CountDownForPreventIdle()
        {
            // The budget is 7200 s in 60 s steps and is checked before each wait, so after 120
            // waits it reads 0 and sharing ends, about two hours after the publish press.
            int maxShareSec = 7200;
            while (true)
            {
                if (maxShareSec <= 0)
                {
                    Debug.Log("[PDSStatusBarForVirtualDesktopController:CountDownForPreventIdle] reach maxShareSec, stop casting");
                    UnPublishAndCast();
                    break;
                }

                maxShareSec -= 60;
                yield return new WaitForSeconds(60.0f);
            }
        }

        public override void OnOpenMirrorWindowBtnClick()
        {
            Debug.Log("[PDSStatusBarForVirtualDesktopController][OnOpenMirrorWindowBtnClick]");
            base.OnOpenMirrorWindowBtnClick();
            EventBus.TriggerEvent(new PDSOpenMirrorWindowForVdEvent(parentUiStackObj));
        }

        public override void OnCloseMirrorWindowBtnClick()
        {
            Debug.Log("[PDSStatusBarForVirtualDesktopController][OnCloseMirrorWindowBtnClick]");
            base.OnCloseMirrorWindowBtnClick();
            EventBus.TriggerEvent(new PDSCloseChildMirrorWindowEvent(parentUiStackObj));
        }

        private void UnPublishAndCast()
        {
            // When any screen is cast, the window stays published and only the casts are undone;
            // only with no cast is the window unpublished and the publish button restored.
            List<int> castingIndice = virtualDesktopMenuController.GetCastingToBigScreenIndice();
            if (castingIndice.Count > 0)
            {
                for (int i = 0; i < castingIndice.Count; i++)
                {
                    // Each index is uncast without callbacks, and the view's button for that index
                    // goes back to normal.
                    virtualDesktopMenuController.UnCastToScreen(castingIndice[i], null, null, false, true);
                    ((PDSStatusBarForVirtualDesktopView)statusBarView).UnCastToScreenBtnToNormal(castingIndice[i]);
                }
            }
            else
            {
                OnUnPublishBtnClick();
                statusBarView.SwitchToPublishBtn();
            }
        }

        /// <summary>
        /// Sends the window data again for a window that stays published. It uses the same request
        /// and blocker handling as publishing, and the others get the publish message for the same
        /// guid, but IsPublished, the timer and the events are left alone.
        /// </summary>
        public void UpdateDataToServer()
        {
            Debug.Log("[PDSStatusBarForVirtualDesktopController][UpdateDataToServer][Enter]");
            if (null == parentUiStackObj)
            {
                Debug.LogError("[PDSStatusBarForVirtualDesktopController][UpdateDataToServer] parentUiStackObj is null return");
                return;
            }

            if (null == virtualDesktopMenuController)
            {
                virtualDesktopMenuController = parentUiStackObj as PDSContentWindowVirtualDesktopMenuController;
            }

            if (null == virtualDesktopMenuController)
            {
                Debug.LogError("[PDSStatusBarForVirtualDesktopController][UpdateDataToServer] virtualDesktopMenuController is null return");
                return;
            }

            if (null != VRMeetingDataManager.instance.SessionData
                            && null != VRMeetingDataManager.instance.SessionData.CurrentFileRoomData)
            {
                // The failure callback here only hides the blocker and logs.
                virtualDesktopMenuController.SetLoadingBlockerActive(true, true);

                UpdateContentWindowDataToServer(new CallbackDefs.VoidDelegate(() =>
                {
                    if (null != parentUiStackObj
                    && parentUiStackObj.MyPublishedContentWindowData != null
                    && !string.IsNullOrEmpty(parentUiStackObj.MyPublishedContentWindowData.guid))
                    {
                        Debug.Log("[PDSStatusBarForVirtualDesktopController][UpdateDataToServer] Tell others I update window, guid : " + parentUiStackObj.MyPublishedContentWindowData.guid);
                        VRMeetingMultiplayerManager.instance.SendPublishNewContentWindowMessage(parentUiStackObj.MyPublishedContentWindowData.guid);
                    }

                    virtualDesktopMenuController.SetLoadingBlockerActive(false, true);
                    parentUiStackObj.SetLaserPenColliderActive(true);
                }),
                    new CallbackDefs.StringDelegate((inErr) =>
                    {
                        Debug.LogError("[PDSStatusBarForVirtualDesktopController][UpdateDataToServer] Error : " + inErr);
                        virtualDesktopMenuController.SetLoadingBlockerActive(false, true);
                    }));
            }
            else
            {
                Debug.LogError("[PDSStatusBarForVirtualDesktopController][UpdateDataToServer] Session data is null");
            }
        }

        public override void OnUnPublishBtnClick()
        {
            Debug.Log("[PDSStatusBarForVirtualDesktopController][OnUnPublishBtnClick][Enter]");

            if (countDownForPreventIdleCoroutine != null)
            {
                StopCoroutine(countDownForPreventIdleCoroutine);
                countDownForPreventIdleCoroutine = null;
            }

            // IsPublished and the laser pen collider drop at once, before the request. The
            // callback runs after both success and failure of the delete request, so the cleanup
            // below happens either way.
            virtualDesktopMenuController.SetLoadingBlockerActive(true, true);
            parentUiStackObj.IsPublished = false;
            parentUiStackObj.SetLaserPenColliderActive(false);

            UnPublishContentWindowDataToServer(new CallbackDefs.VoidDelegate(() =>
            {
                // The guid is read before SetupPublishedContentWindowData(null) below clears the
                // published data.
                VRMeetingMultiplayerManager.instance.SendDeleteContentWindowMessage(parentUiStackObj.MyPublishedContentWindowData.guid, GetTimeStampInMiliSec());

                if (parentUiStackObj.MyPublishedContentWindowData != null)
                {
                    EventBus.TriggerEvent(new PDSUnPublishSelfWindowEvent(parentUiStackObj.MyPublishedContentWindowData.guid));
                }
                EventBus.TriggerEvent(new PDSContentWindowNumChangedEvent(parentUiStackObj.MyGameObject.GetInstanceID()));

                // Image sending stops, and the monitor is marked unpublished, only after the
                // service call has ended.
                virtualDesktopMenuController.StopSendImage();
                virtualDesktopMenuController.SetMonitorPublished(false);

                parentUiStackObj.SetupPublishedContentWindowData(null);
                virtualDesktopMenuController.SetLoadingBlockerActive(false, true);

                if (VRMeetingDataManager.instance.UsersData.Me.UserPaidType == ESyncPaidType.XR_Suite)
                {
                    // Stopped with the same OnReachLimited handler that was given to the limit
                    // check on publish.
                    CastDataLimited.Instance.StopCountDown(OnReachLimited);
                }

                List<int> castingIndice = virtualDesktopMenuController.GetCastingToBigScreenIndice();
                Debug.Log("[PDSStatusBarForVirtualDesktopController][OnPublishBtnClick] GetCastingToBigScreenIndice count : " + castingIndice.Count);
                if (castingIndice.Count > 0)
                {
                    /// 有投遞到螢幕就切成 伸縮鈕／投遞到大屏
                    SetToCastToBigScreenMode();
                }

                // Stop-sharing telemetry is raised only inside the callback, after the delete
                // request has ended.
                EventBus.TriggerEvent(new TelemetryStopSharingContentEvent(Telemetry.TelemetryContentCategory.VirtualDesktop, FileType.VirtualDesktop, TelemetrySharingTarget.PublicPanel));
            }));

            Debug.Log("[PDSStatusBarForVirtualDesktopController][OnUnPublishBtnClick][Leave]");
        }

        public override void OnCloseBtnClick()
        {
            // The base close runs first, then the XR_Suite countdown stops and the menu closes
            // with CloseImp(true); the menu is cast here if no earlier call set it.
            base.OnCloseBtnClick();
            if (VRMeetingDataManager.instance.UsersData.Me.UserPaidType == ESyncPaidType.XR_Suite)
            {
                CastDataLimited.Instance.StopCountDown(OnReachLimited);
            }

            if (null == virtualDesktopMenuController)
            {
                virtualDesktopMenuController = parentUiStackObj as PDSContentWindowVirtualDesktopMenuController;
            }
            virtualDesktopMenuController.CloseImp(true);
        }

        /// <summary>
        /// The upsell buttons only log for this window type.
        /// </summary>
        public override void OnPublishBtnForUpSellClick()
        {
            Debug.Log("[PDSStatusBarForVirtualDesktopController][OnPublishBtnForUpSellClick]");
        }

        public override void OnCastToScreenBtnForUpSellClick()
        {
            Debug.Log("[PDSStatusBarForVirtualDesktopController][OnCastToScreenBtnForUpSellClick]");
        }

        /// <summary>
        /// Handler for the cast data limit, with the event-handler signature the limit object
        /// calls; it ends sharing like the two hour timer and then shows the limit message.
        /// </summary>
        void OnReachLimited(System.Object sender, EventArgs args)
        {
            Debug.Log("[PDSStatusBarForVirtualDesktopController:OnReachLimited] OnReachLimited, stop casting");
            UnPublishAndCast();
            ShowReachLimitedMsg();
        }

        private void ShowReachLimitedMsg()
        {
            if (countDownLimistedMsgCoroutine != null)
            {
                StopCoroutine(countDownLimistedMsgCoroutine);
                countDownLimistedMsgCoroutine = null;
            }

            countDownLimistedMsgCoroutine = StartCoroutine(StartHideMsgCountDown());
        }

        private IEnumerator StartHideMsgCountDown()
        {
            reachCastLimitedMsg.SetActive(true);

            // A new limit hit stops this coroutine and starts another, which shows the message
            // again for a fresh 10 seconds.
            yield return new WaitForSeconds(10.0f);

            reachCastLimitedMsg.SetActive(false);
        }

        /// <summary>
        /// Returns false and closes the cast submenu only for an XR_Suite user at the cast data
        /// limit; otherwise it returns true.
        /// </summary>
        public bool CastToScreen(int inScreenIndex = 0, VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb = null, CallbackDefs.StringDelegate inErrCb = null)
        {
            Debug.Log("PDSStatusBarForVirtualDesktopController::CastToScreen now paidType:" + VRMeetingDataManager.instance.UsersData.Me.UserPaidType.ToString());
            if (VRMeetingDataManager.instance.UsersData.Me.UserPaidType == ESyncPaidType.XR_Suite
                && CastDataLimited.Instance.IsReachLimited() == true)
            {
                statusBarView.OnCloseCastToBigScreenSubMenuClick();
                return false;
            }
            return true;
        }

        protected override void UpdateContentWindowDataToServer(CallbackDefs.VoidDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            Debug.Log("[PDSStatusBarForVirtualDesktopController][UpdateContentWindowDataToServer][Enter]");
            // The base call runs first, then the callbacks are stored for the member handlers,
            // replacing any earlier pending pair.
            base.UpdateContentWindowDataToServer(inCb, inErrCb);

            updateContentWindowCb = inCb;
            updateContentWindowErrCb = inErrCb;

            if (null == virtualDesktopMenuController)
            {
                virtualDesktopMenuController = parentUiStackObj as PDSContentWindowVirtualDesktopMenuController;
            }

            // The menu refreshes its window data before it is read below.
            virtualDesktopMenuController.UpdateContentWindowData();

            UpdatePublishedContentWindowInputData updatePublishedContentWindowData = null;
            // Existing published data is reused, so the request carries it; before the first
            // publish, the model's ContentWindowData is used instead. Either way the owner fields
            // are overwritten with this user.
            if (virtualDesktopMenuController.MyPublishedContentWindowData != null)
            {
                updatePublishedContentWindowData = virtualDesktopMenuController.MyPublishedContentWindowData;
            }

            if (updatePublishedContentWindowData == null)
            {
                updatePublishedContentWindowData = new UpdatePublishedContentWindowInputData();
                updatePublishedContentWindowData = virtualDesktopMenuController.ContentWindowModel.ContentWindowData;
            }
            updatePublishedContentWindowData.ownerId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            updatePublishedContentWindowData.ownerName = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;

            // generic data, virtual desktop
            if (!virtualDesktopMenuController.IsRemoteDesktop())
            {
                // A local monitor packs the render texture size of MonitorId and UseAgora; a
                // remote desktop packs RemoteDesktopManager's screen size, monitor 0 and
                // GetRDData(). The package goes into genericData as JSON via JsonUtility.
                VirtualDesktopDataPackage vd = new VirtualDesktopDataPackage(PDSVirtualDesktopManager.instance.GetMonitorRenderTexture(virtualDesktopMenuController.MonitorId).width
                                                                             , PDSVirtualDesktopManager.instance.GetMonitorRenderTexture(virtualDesktopMenuController.MonitorId).height
                                                                             , virtualDesktopMenuController.MonitorId, false, virtualDesktopMenuController.UseAgora, false, null);

                updatePublishedContentWindowData.genericData = JsonUtility.ToJson(vd);
            }
            else
            {
                VirtualDesktopDataPackage vd = new VirtualDesktopDataPackage(RemoteDesktopManager.instance.ScreenWidth
                                                                             , RemoteDesktopManager.instance.ScreenHeight
                                                                             , 0, false, true, true, virtualDesktopMenuController.GetRDData());

                updatePublishedContentWindowData.genericData = JsonUtility.ToJson(vd);
            }
            VrMeetingWebServiceHelper vmwsh = new VrMeetingWebServiceHelper();
            // Results come back to the member handlers, which call the stored callbacks.
            vmwsh.UpdateContentWindowDataRequest(updatePublishedContentWindowData,
                new CallbackDefs.StringDelegate(OnUpdateContentWindowDataRequestComplete),
                new CallbackDefs.StringDelegate(OnUpdateContentWindowDataRequestFailed),
                false);
            Debug.Log("[PDSStatusBarForVirtualDesktopController][UpdateContentWindowDataToServer][Leave]");
        }

        private void OnUpdateContentWindowDataRequestComplete(String inStr)
        {
            Debug.Log("[PDSStatusBarForVirtualDesktopController][OnUpdateContentWindowDataRequestComplete][Enter]" + inStr);
            // The reply is parsed as PublishedContentWindowData; its genericData is parsed again
            // only for the log.
            PublishedContentWindowData publishedFwData = JsonUtility.FromJson<PublishedContentWindowData>(inStr);
            if (publishedFwData != null)
            {
                VirtualDesktopDataPackage virtualDesktopDataPackage = JsonUtility.FromJson<VirtualDesktopDataPackage>(publishedFwData.genericData);
                Debug.Log(String.Format("[PDSContentWindowVirtualDesktopMenuController][OnUpdateContentWindowDataRequestComplete] useAgora:{0}", virtualDesktopDataPackage.useAgora));
                Debug.Log(String.Format("[PDSStatusBarForVirtualDesktopController][UpdateContentWindowDataToServer] Try to update guid : {0}, UseAgora: {1}", publishedFwData.guid, virtualDesktopMenuController.UseAgora));
                // Published data is set before images start; remote desktops send no images from
                // here.
                parentUiStackObj.SetupPublishedContentWindowData(publishedFwData);
                if (!virtualDesktopMenuController.IsRemoteDesktop()) // not remote desktop
                {
                    virtualDesktopMenuController.StartSendImage();
                    virtualDesktopMenuController.SetMonitorPublished(true);
                }
            }
            else
            {
                Debug.LogError("[PDSStatusBarForVirtualDesktopController][OnUpdateContentWindowDataRequestComplete] parse data error, raw str : " + inStr);
            }

            // The caller's callback runs even when parsing failed, and is then cleared so it runs
            // once.
            if (updateContentWindowCb != null)
            {
                updateContentWindowCb();
                updateContentWindowCb = null;
            }
            Debug.Log("[PDSStatusBarForVirtualDesktopController][OnUpdateContentWindowDataRequestComplete][Leave]");
        }

        private void OnUpdateContentWindowDataRequestFailed(string inErr)
        {
            Debug.LogError("[PDSStatusBarForVirtualDesktopController][OnUpdateContentWindowDataRequestFailed] Err : " + inErr);
            // Cleared after the call, like the success callback.
            if (updateContentWindowErrCb != null)
            {
                updateContentWindowErrCb(inErr);
                updateContentWindowErrCb = null;
            }
        }

        protected override void UnPublishContentWindowDataToServer(CallbackDefs.VoidDelegate inCb)
        {
            base.UnPublishContentWindowDataToServer(inCb);
            unPublishContentWindowCb = inCb;
            // IsUnPublishing stays true while the delete request runs, and both handlers reset it;
            // without published data only an error is logged.
            if (null != parentUiStackObj
                && parentUiStackObj.MyPublishedContentWindowData != null)
            {
                Debug.Log("[PDSStatusBarForVirtualDesktopController][UnPublishContentWindowDataToServer] try to unpublish window guid : " + parentUiStackObj.MyPublishedContentWindowData.guid);
                parentUiStackObj.IsUnPublishing = true;
                VrMeetingWebServiceHelper vmwsh = new VrMeetingWebServiceHelper();
                vmwsh.DeleteContentWindowDataRequest(parentUiStackObj.MyPublishedContentWindowData,
                    new CallbackDefs.StringDelegate(OnDeleteContentWindowDataRequestComplete),
                    new CallbackDefs.StringDelegate(OnDeleteContentWindowDataRequestFailed),
                    true
                    );
            }
            else
            {
                Debug.LogError("[PDSStatusBarForVirtualDesktopController][UnPublishContentWindowDataToServer] this window has no PublishedContentWindowData, cannot unpublish");
            }
        }

        private void OnDeleteContentWindowDataRequestComplete(String inStr)
        {
            Debug.Log("[PDSStatusBarForVirtualDesktopController][OnDeleteContentWindowDataRequestComplete] inStr : " + inStr);

            if (null != parentUiStackObj)
            {
                parentUiStackObj.IsUnPublishing = false;
            }

            if (unPublishContentWindowCb != null)
            {
                unPublishContentWindowCb();
            }
        }

        /// <summary>
        /// Failure is handled like success: the flag resets and the unpublish callback runs.
        /// </summary>
        private void OnDeleteContentWindowDataRequestFailed(string inErr)
        {
            Debug.LogError("[PDSStatusBarForVirtualDesktopController][OnDeleteContentWindowDataRequestFailed] inErr : " + inErr);

            if (null != parentUiStackObj)
            {
                parentUiStackObj.IsUnPublishing = false;
            }

            if (unPublishContentWindowCb != null)
            {
                unPublishContentWindowCb();
            }
        }
    }
}
