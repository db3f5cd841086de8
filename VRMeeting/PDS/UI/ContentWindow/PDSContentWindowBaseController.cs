/*
 * Holds the big-screen casting state shared by all content windows: one flag per screen index,
 * grown to the room's screen count on Open and on demand. Casting first asks the web service to
 * make the local user presenter of a screen. Only on success does it set the flag, tell other
 * clients, announce the take-over on the EventBus and move the window onto the screen's slot.
 * Uncasting clears the presenter the same way. A window that loses its last screen, through its
 * own uncast or because another window took the screen, returns in front of the head.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.PDS.UI;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Multiplayer;
using VRMeeting.PDSBigScreen;
using VRMeeting.Session;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// Base of every content window (picture, PDF, PPT, movie, web page, virtual desktop, whiteboard): opening and
    /// closing, casting to the big screens of the room and giving them back, the host's share lock
    /// </summary>
    public class PDSContentWindowBaseController : PDSUiStackObj
    {
        // Which big screens this window is cast to (index = screen index)
        protected bool[] isCastingToBigScreens = new bool[0];

        /// <summary>
        /// Both listeners exist only while the object is enabled; overrides in subclasses must call
        /// these bases or the window stops reacting to screen take-overs.
        /// </summary>
        protected virtual void OnEnable()
        {
            EventBus.StartListeningEvent<PDSContentWindowNumChangedEvent>(OnPDSContentWindowNumChangedEvent);
            EventBus.StartListeningEvent<PDSContentWindowShareToBigScreenWithIndexEvent>(OnPDSContentWindowShareToBigScreenWithIndexEvent);
        }

        protected virtual void OnDisable()
        {
            EventBus.StopListeningEvent<PDSContentWindowNumChangedEvent>(OnPDSContentWindowNumChangedEvent);
            EventBus.StopListeningEvent<PDSContentWindowShareToBigScreenWithIndexEvent>(OnPDSContentWindowShareToBigScreenWithIndexEvent);
        }

        public virtual void Open(object inInfo)
        {
            Debug.Log("[PDSContentWindowBaseController][Open] window : " + gameObject.name);
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            // With no big-screen manager the count is 0 and the array is left alone; here it only
            // grows, so flags for indices beyond the current count are kept.
            int tempBigScreenNum = null != VRMeetingPDSBigScreenManager.instance ? VRMeetingPDSBigScreenManager.instance.GetBigScreenNumber() : 0;
            if (isCastingToBigScreens.Length < tempBigScreenNum)
            {
                System.Array.Resize(ref isCastingToBigScreens, tempBigScreenNum);
            }

            SetupStatusBar();
        }

        public virtual void Close()
        {
            Debug.Log("[PDSContentWindowBaseController][Close] window : " + gameObject.name);
        }

        /// <summary>
        /// The owner gave control to a requester: the window's data with its co-owners goes to the server
        /// </summary>
        public override void UpdateRequesterDataToServer(CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            // Without published data there is nothing to send: the error callback gets a message
            // and no request is made.
            if (null == MyPublishedContentWindowData)
            {
                inErrCb?.Invoke("this window has no published data");
                return;
            }
            new VrMeetingWebServiceHelper().UpdateContentWindowDataRequest(MyPublishedContentWindowData, inCb, inErrCb, false);
        }

        protected virtual void OnPDSContentWindowNumChangedEvent(PDSContentWindowNumChangedEvent inEvent)
        {
            Debug.Log("[PDSContentWindowBaseController][OnPDSContentWindowNumChangedEvent] source : " + inEvent.sourceGoId);
        }

        /// <summary>
        /// A screen shows one window: another window cast to a screen this one was cast to takes it over
        /// </summary>
        protected virtual void OnPDSContentWindowShareToBigScreenWithIndexEvent(PDSContentWindowShareToBigScreenWithIndexEvent inEvent)
        {
            // The window that just became presenter raises this with its own instance id, so it
            // ignores its own event. Any other window still flagged on that screen drops the flag
            // locally, without a web request, because the presenter on the service has already
            // been replaced.
            if (gameObject.GetInstanceID() != inEvent.goId && IsCastingToBigScreen(inEvent.screenIndex))
            {
                Debug.Log("[PDSContentWindowBaseController][OnPDSContentWindowShareToBigScreenWithIndexEvent] screen " + inEvent.screenIndex + " taken by another window");
                SetIsCastingToBigScreen(inEvent.screenIndex, false);
                // Only the screen index is filled in; passing true lets the window move back in
                // front of the head if this was its last screen.
                PrenseterAndWebViewOwnerData tempData = new PrenseterAndWebViewOwnerData();
                tempData.screenIndex = inEvent.screenIndex;
                OnClearPresenterOfScreenIndexComplete(tempData, true);
            }
        }

        public bool IsCastingToBigScreen(int inScreenIndex)
        {
            // Bounds-checked, so a negative index or one past the array reads as false instead of
            // throwing.
            return inScreenIndex >= 0 && inScreenIndex < isCastingToBigScreens.Length && isCastingToBigScreens[inScreenIndex];
        }

        public List<int> GetCastingToBigScreenIndice()
        {
            List<int> tempIndice = new List<int>();
            // Example: flags [false, true, true] give [1, 2]; a new list is built on every call,
            // so callers may keep or change it freely.
            for (int i = 0; i < isCastingToBigScreens.Length; i++)
            {
                if (isCastingToBigScreens[i])
                {
                    tempIndice.Add(i);
                }
            }
            return tempIndice;
        }

        public void SetIsCastingToBigScreen(int inScreenIndex, bool inIsCasting)
        {
            // Negative indices are ignored. A larger index grows the array: setting index 3 on a
            // 2-long array gives length 4, and the new entries are false.
            if (inScreenIndex < 0)
            {
                return;
            }

            if (inScreenIndex >= isCastingToBigScreens.Length)
            {
                System.Array.Resize(ref isCastingToBigScreens, inScreenIndex + 1);
            }
            isCastingToBigScreens[inScreenIndex] = inIsCasting;
        }

        /// <summary>
        /// Make me the presenter of the screen on the web service, then put the window on the screen
        /// </summary>
        public virtual bool CastToScreen(int inScreenIndex = 0, VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb = null, CallbackDefs.StringDelegate inErrCb = null)
        {
            Debug.Log("[PDSContentWindowBaseController][CastToScreen] screen index : " + inScreenIndex);
            // Bad indices are rejected before any request. A true return only means the request
            // was sent; the outcome comes through the callbacks.
            if (inScreenIndex < 0 || null == VRMeetingPDSBigScreenManager.instance || inScreenIndex >= VRMeetingPDSBigScreenManager.instance.GetBigScreenNumber())
            {
                Debug.LogError("[PDSContentWindowBaseController][CastToScreen] no big screen of index : " + inScreenIndex);
                return false;
            }

            // The blocker stays up until one of the two callbacks runs, so the window can't be
            // used while the presenter request is pending.
            SetBlockerActive(true, true);
            UpdatePresenterOfScreenIndex(inScreenIndex, VRMeetingDataManager.instance.UsersData.Me.Profile.Id, VRMeetingDataManager.instance.UsersData.Me.Profile.Name,
                (PrenseterAndWebViewOwnerData inData) => {
                    SetBlockerActive(false, true);
                    // The flag uses the screen index sent back with the reply, not the argument.
                    SetIsCastingToBigScreen(inData.screenIndex, true);
                    OnSaveMeAsPresenterToScreenIndexComplete(inData);
                    if (null != inCb)
                    {
                        inCb(inData);
                    }
                },
                (string inErr) => {
                    Debug.LogError("[PDSContentWindowBaseController][CastToScreen] Err : " + inErr);
                    SetBlockerActive(false, true);
                    if (null != inErrCb)
                    {
                        inErrCb(inErr);
                    }
                });
            return true;
        }

        /// <summary>
        /// Give the screen back (no presenter on the web service) and tell the others
        /// </summary>
        public virtual void UnCastToScreen(int inScreenIndex = 0, VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb = null, CallbackDefs.StringDelegate inErrCb = null, bool inImmediately = false, bool inNeedToMoveToHmd = true)
        {
            Debug.Log("[PDSContentWindowBaseController][UnCastToScreen] screen index : " + inScreenIndex);
            // Set before the request and cleared in both callbacks; the movie window polls it
            // before closing.
            IsUncasting = true;
            ClearPresenterOfScreenIndex(inScreenIndex,
                (PrenseterAndWebViewOwnerData inData) => {
                    IsUncasting = false;
                    SetIsCastingToBigScreen(inData.screenIndex, false);
                    // Other clients are told only when both managers exist; the local flag and
                    // window state change either way.
                    if (VRMeetingMultiplayerManager.instance && VRMeetingDataManager.instance)
                    {
                        VRMeetingMultiplayerManager.instance.SendUnCastPDSScreenWithScreenIndexMessage(inData.screenIndex);
                    }
                    // The flag is already cleared here, so the completion handler sees only the
                    // screens that are still cast.
                    OnClearPresenterOfScreenIndexComplete(inData, inNeedToMoveToHmd);
                    if (null != inCb)
                    {
                        inCb(inData);
                    }
                },
                (string inErr) => {
                    IsUncasting = false;
                    Debug.LogError("[PDSContentWindowBaseController][UnCastToScreen] Err : " + inErr);
                    if (null != inErrCb)
                    {
                        inErrCb(inErr);
                    }
                }, inImmediately);
        }

        public virtual void OnSaveMeAsPresenterToScreenIndexComplete(PrenseterAndWebViewOwnerData inData)
        {
            Debug.Log("[PDSContentWindowBaseController][OnSaveMeAsPresenterToScreenIndexComplete] screen index : " + inData.screenIndex);
            if (VRMeetingMultiplayerManager.instance && VRMeetingDataManager.instance)
            {
                VRMeetingMultiplayerManager.instance.SendCastPDSScreenWithScreenIndexMessage(inData.screenIndex, inData.isOccupiedByRoomCreator);
            }

            // Every other window flagged on this screen drops it when this event arrives.
            EventBus.TriggerEvent(new PDSContentWindowShareToBigScreenWithIndexEvent(gameObject.GetInstanceID(), inData.screenIndex));

            // The window takes the slot's world position, rotation and local scale. If there is no
            // slot for the index, the window stays where it is, but the status bar below still
            // switches to screen mode.
            Transform screenTr = VRMeetingPDSBigScreenManager.instance.GetBigScreenSlotTransform(inData.screenIndex);
            if (null != screenTr)
            {
                transform.localScale = screenTr.localScale;
                transform.position = screenTr.position;
                transform.rotation = screenTr.rotation;
                statusBar.StatusBarView.ReEnableOwnerName();
            }
            else
            {
                Debug.LogError("[PDSContentWindowBaseController][OnSaveMeAsPresenterToScreenIndexComplete] unable to find big screen of index : " + inData.screenIndex);
            }

            // Recorded after the move, so the published data holds the screen's transform rather
            // than the old one.
            RecordTransformAndUpdateToPublishedContentWindowData();

            // a window on a big screen is published, and stays where the screen is
            statusBar.OnPublishBtnClick();
            statusBar.StatusBarView.OnPublishBtnClick();
            statusBar.SetToCastToBigScreenMode();
            // Drag is turned off so the window stays on the screen slot; the reverse path turns it
            // on again.
            statusBar.SetEnableDrag(false);
            statusBar.ShowOpenTutorialCardBtn(false);
        }

        public virtual void OnClearPresenterOfScreenIndexComplete(PrenseterAndWebViewOwnerData inData, bool inNeedToMoveBackToHmd = true)
        {
            Debug.Log("[PDSContentWindowBaseController][OnClearPresenterOfScreenIndexComplete] screen index : " + inData.screenIndex);
            // Screen mode is left only when no screen is flagged. Uncasting one of two screens
            // keeps the window on the other one, unmoved.
            if (GetCastingToBigScreenIndice().Count > 0)
            {
                return;
            }

            if (inNeedToMoveBackToHmd)
            {
                transform.localScale = Vector3.one;
                Transform tempHead = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                // Head forward flattened onto the floor plane. Looking down along (0, -0.8, 0.6)
                // gives (0, 0, 1), so the window is put one unit ahead at head height with its
                // forward axis along that direction, at scale one.
                Vector3 tempForward = new Vector3(tempHead.forward.x, 0, tempHead.forward.z).normalized;
                transform.position = tempHead.position + tempForward;
                transform.rotation = Quaternion.LookRotation(tempForward);
                RecordTransformAndUpdateToPublishedContentWindowData();
                // The room's data too: fetched again at the screen's place and size, it would count as cast.
                if (IsPublished && !IsUnPublishing)
                {
                    UpdateRequesterDataToServer(null, null);
                }
            }

            // These run whether or not the window moved; the scale menu selection goes back to
            // one.
            statusBar.ReverseSetToCastToBigScreenMode();
            statusBar.SetEnableDrag(true);
            statusBar.StatusBarView.SetScaleRatioSelected(PDSStatusBarBaseView.UiScaleRatio.ONE);
        }

        protected void UpdatePresenterOfScreenIndex(int inScreenIndex, string inPresenterId, string inPresenterName, VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb, CallbackDefs.StringDelegate inErrCb, bool inImmediately = true)
        {
            VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

            UpdateContentRoomPresenterDataScreens tempInputData = new UpdateContentRoomPresenterDataScreens();
            // Every presenter request carries the client version plus the id and token of the
            // current file room.
            tempInputData.version = Version.GetFullVersion();
            tempInputData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            tempInputData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            tempInputData.presenterId = inPresenterId;
            tempInputData.presenterName = inPresenterName;
            tempInputData.screenIndex = inScreenIndex;

            tempHelper.SetContentRoomPresenterDataScreensRequest(tempInputData, inCb, inErrCb, inImmediately);
        }

        protected void ClearPresenterOfScreenIndex(int inScreenIndex, VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb, CallbackDefs.StringDelegate inErrCb, bool inImmediately = false)
        {
            // Clearing is the same request with empty presenter id and name. Unlike setting, it
            // defaults to not immediate.
            UpdatePresenterOfScreenIndex(inScreenIndex, "", "", inCb, inErrCb, inImmediately);
        }

        /// <summary>
        /// The host locks (or unlocks) sharing: a private window of mine can't be published nor cast while locked
        /// </summary>
        public virtual void ProcessBtnsByHostControl(bool inLockSharing)
        {
            Debug.Log("[PDSContentWindowBaseController][ProcessBtnsByHostControl] lock : " + inLockSharing);
            // Published windows keep their buttons, so the lock only affects private ones; a
            // window with no status bar is skipped.
            if (IsPublished || null == statusBar)
            {
                return;
            }

            if (inLockSharing)
            {
                statusBar.StatusBarView.SwitchToPublishBtnLock();
                statusBar.StatusBarView.SwitchToOpenCastToScreenSubMenuLock();
            }
            else
            {
                statusBar.StatusBarView.SwitchToPublishBtn();
                statusBar.StatusBarView.SwitchToOpenCastToScreenSubMenuBtn();
            }
        }

        /// <summary>
        /// Stop sharing this window at once: give back its big screens and make it private
        /// </summary>
        public virtual void QuickUnPublishAndUnCastToBigScreen()
        {
            // The index list is taken once, before any reply. Each uncast is immediate, and the
            // window only moves back after the completion that leaves no screen flagged.
            List<int> tempIndice = GetCastingToBigScreenIndice();
            for (int i = 0; i < tempIndice.Count; i++)
            {
                UnCastToScreen(tempIndice[i], null, null, true, true);
            }

            // Skipped when not published or already unpublishing, so a second call doesn't start
            // another unpublish.
            if (IsPublished && !IsUnPublishing)
            {
                statusBar.OnUnPublishBtnClick();
            }
        }

        /// <summary>
        /// True while a big screen of this window is being given back (its presenter cleared on the web service)
        /// </summary>
        public bool IsUncasting { get; private set; }

        public bool IsCastingToAnyBigScreen()
        {
            return GetCastingToBigScreenIndice().Count > 0;
        }

        /// <summary>
        /// Now in milliseconds since 1970 (UTC): the time stamp of the window messages sent to the others
        /// </summary>
        protected long GetTimeStampInMiliSec()
        {
            // Example: one second after the epoch is 10,000,000 ticks, and dividing by 10,000
            // ticks per millisecond gives 1000.
            return (System.DateTime.UtcNow.Ticks - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).Ticks) / System.TimeSpan.TicksPerMillisecond;
        }
    }
}
