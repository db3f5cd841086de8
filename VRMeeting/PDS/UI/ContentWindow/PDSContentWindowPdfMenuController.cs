/*
 * Shows a PDF one page at a time through its displayer and shares it with the other users. A
 * private window is opened from a file package; a published one is rebuilt from the service's
 * window data (pose, file as JSON, page in the extra data). ShowPage is the one place that moves
 * currentPage and loads the displayer, and every path ends there: open, publish reply, page
 * buttons and other users' page messages. Publishing, unpublishing and page changes each write the
 * same published window data to the web service, tell the others through the multiplayer manager
 * and raise events so all windows recount against the limits.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Data;
using VRMeeting.Events.PDS.UI;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Events.UI;
using VRMeeting.Multiplayer;
using VRMeeting.PDS.UI.Panel;

namespace VRMeeting.PDS.UI.ContentWindow
{
    // A PDF window: shows one page of the file at a time through its displayer, with the page and the page count in
    // its bar. A published window is told by the owner's page changes which page to show.
    public class PDSContentWindowPdfMenuController : PDSContentWindowBaseController
    {
        [SerializeField]
        private PDSFileDisplayerForPdf displayer;

        /// <summary>
        /// Null until Open gets a package or a published window's file JSON is parsed; while null,
        /// ShowPage and PublishWindow do nothing.
        /// </summary>
        private PDSPdfDataPackage dataPackage;
        /// <summary>
        /// One-based page; it is set before the displayer finishes loading, so the page buttons
        /// step from the page last asked for.
        /// </summary>
        private int currentPage = 1;

        public override void Open(object inInfo)
        {
            Debug.Log("[PDSContentWindowPdfMenuController][Open]");
            // Base opening runs before the package check, so a window given no file still opens,
            // empty.
            base.Open(inInfo);

            dataPackage = inInfo as PDSPdfDataPackage;
            if (null == dataPackage || null == dataPackage.fileData)
            {
                Debug.LogError("[PDSContentWindowPdfMenuController][Open] No PDF file to show");
                return;
            }

            statusBar.StatusBarView.SetTitleText(dataPackage.fileData.name);
            ShowPage(1);
        }

        // A published window's data, from its owner's publish: the file to show, on the page its extra data keeps.
        public override void SetupPublishedContentWindowData(PublishedContentWindowData inData)
        {
            Debug.Log("[PDSContentWindowPdfMenuController][SetupPublishedContentWindowData]");
            // Replies and sync messages can arrive after the window is gone; they are dropped here
            // before anything touches the transform.
            if (IsDestroyed)
            {
                return;
            }

            // A null inData, as UnPublishWindow passes, only reaches the base and leaves the pose,
            // file and page as they are.
            base.SetupPublishedContentWindowData(inData);
            if (null != inData)
            {
                transform.position = new Vector3(inData.posX, inData.posY, inData.posZ);
                transform.rotation = Quaternion.Euler(inData.rotEulerX, inData.rotEulerY, inData.rotEulerZ);
                transform.localScale = new Vector3(inData.scaleX, inData.scaleY, inData.scaleZ);

                FileOpUiEvents.SingleFileData fileData = JsonUtility.FromJson<FileOpUiEvents.SingleFileData>(inData.genericData);
                PDSDisplayPdfParam pdfParam = JsonUtility.FromJson<PDSDisplayPdfParam>(inData.extraData);
                // A missing page, or one of 0 or below, keeps currentPage; e.g. extra data with
                // page 3 shows page 3, while page 0 leaves the window on its page.
                if (null != pdfParam && pdfParam.pageIndex > 0)
                {
                    currentPage = pdfParam.pageIndex;
                }
                // Without file JSON the pose is still applied but no page is loaded.
                if (null != fileData)
                {
                    dataPackage = new PDSPdfDataPackage(fileData);
                    statusBar.StatusBarView.SetTitleText(fileData.name);
                    ShowPage(currentPage);
                }
            }
        }

        // The bar's publish button, as the PPT window publishes: the service keeps the window (the file in its generic
        // data, the page shown in its extra data), the others are told its guid and fetch it.
        public void PublishWindow()
        {
            Debug.Log("[PDSContentWindowPdfMenuController][PublishWindow]");
            if (null == dataPackage)
            {
                return;
            }
            // Created on the first publish; RecordTransformAndUpdateToPublishedContentWindowData
            // then writes the window's current pose into it.
            if (null == myPublishedContentWindowData)
            {
                myPublishedContentWindowData = new PublishedContentWindowData();
            }
            RecordTransformAndUpdateToPublishedContentWindowData();
            UpdatePublishedContentWindowInputData tempData = myPublishedContentWindowData;
            tempData.contentType = "pdf";
            tempData.genericData = JsonUtility.ToJson(dataPackage.fileData);
            // Only the page matters here; offset 0, 0 and scale 1, 1 are fixed, matching what
            // ShowPage passes to the displayer.
            tempData.extraData = JsonUtility.ToJson(new PDSDisplayPdfParam(currentPage, 0, 0, 1, 1));
            tempData.ownerId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            tempData.ownerName = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
            tempData.version = Version.GetFullVersion();
            tempData.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

            // The blocker covers the window until either callback clears it.
            SetBlockerActive(true, true);
            new VrMeetingWebServiceHelper().UpdateContentWindowDataRequest(tempData, delegate (string inStr)
            {
                SetBlockerActive(false, true);
                // The reply goes through SetupPublishedContentWindowData, which stores the
                // service's copy with its guid and reloads the page; the guid has to be in place
                // before it is sent to the others below.
                SetupPublishedContentWindowData(JsonUtility.FromJson<PublishedContentWindowData>(inStr));
                IsPublished = true;
                Debug.Log("[PDSContentWindowPdfMenuController][PublishWindow] Tell others I published window, guid : " + MyPublishedContentWindowData.guid);
                VRMeetingMultiplayerManager.instance.SendPublishNewContentWindowMessage(MyPublishedContentWindowData.guid);
                EventBus.TriggerEvent(new PDSPublishSelfWindowEvent(MyPublishedContentWindowData.guid));
                // Every window's OnPDSContentWindowNumChangedEvent then recomputes its buttons
                // against the new count.
                EventBus.TriggerEvent(new PDSContentWindowNumChangedEvent(gameObject.GetInstanceID()));
                SetLaserPenColliderActive(true);
            }, delegate (string inErr)
            {
                Debug.LogError("[PDSContentWindowPdfMenuController][PublishWindow] inErr : " + inErr);
                // On failure the bar shows the publish button again and the window stays private.
                statusBar.StatusBarView.SwitchToPublishBtn();
                SetBlockerActive(false, true);
            });
        }

        // The bar's close button, as the picture window closes: a screen it is cast to is given back, a published window
        // is unpublished (the others delete it), then the stack device closes it (PDSClosePdfWindowEvent).
        public void CloseWindow()
        {
            Debug.Log("[PDSContentWindowPdfMenuController][CloseWindow] IsPublished : " + IsPublished);
            System.Collections.Generic.List<int> tempCasting = GetCastingToBigScreenIndice();
            if (tempCasting.Count > 0)
            {
                // Uncasts the first screen found, then calls CloseWindow again to look for the
                // next one. On error the flag is cleared locally, so the next call does not retry
                // the same screen endlessly.
                UnCastToScreen(tempCasting[0], inData => CloseWindow(), inErr =>
                {
                    SetIsCastingToBigScreen(tempCasting[0], false);
                    CloseWindow();
                }, true, false);
            }
            else if (IsPublished)
            {
                // UnPublishWindow clears IsPublished before it calls back, so this repeat call
                // reaches the close event.
                UnPublishWindow(CloseWindow);
            }
            else
            {
                EventBus.TriggerEvent(new PDSClosePdfWindowEvent(Hand.RIGHT, gameObject, null));
            }
        }

        // The bar's unpublish button: the service drops the window, the others are told to delete it.
        public void UnPublishWindow(CallbackDefs.VoidDelegate inDone = null)
        {
            Debug.Log("[PDSContentWindowPdfMenuController][UnPublishWindow] IsPublished : " + IsPublished);
            // Returns without invoking inDone.
            if (!IsPublished || null == myPublishedContentWindowData)
            {
                return;
            }
            // The guid is captured now; the message and event in the handler use this copy, not
            // whatever the published data holds when the reply arrives.
            string tempGuid = myPublishedContentWindowData.guid;
            UpdatePublishedContentWindowInputData tempData = myPublishedContentWindowData;
            tempData.version = Version.GetFullVersion();
            tempData.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

            IsUnPublishing = true;
            SetBlockerActive(true, true);
            // One handler serves both the reply and the failure. The window is therefore
            // unpublished locally, and the others are told to delete it, whatever the service
            // answers.
            CallbackDefs.StringDelegate tempDone = delegate (string inStr)
            {
                IsUnPublishing = false;
                SetBlockerActive(false, true);
                VRMeetingMultiplayerManager.instance.SendDeleteContentWindowMessage(tempGuid, GetTimeStampInMiliSec());
                EventBus.TriggerEvent(new PDSUnPublishSelfWindowEvent(tempGuid));
                IsPublished = false;
                SetupPublishedContentWindowData(null);
                SetLaserPenColliderActive(false);
                EventBus.TriggerEvent(new PDSContentWindowNumChangedEvent(gameObject.GetInstanceID()));
                // Runs last, after IsPublished is false and the count event is raised.
                inDone?.Invoke();
            };
            new VrMeetingWebServiceHelper().DeleteContentWindowDataRequest(tempData, tempDone, tempDone, true);
        }

        // A private window is not published past the published PDF limit, nor one's own published window unpublished past
        // the private PDF limit (as the picture and PPT windows).
        protected override void OnPDSContentWindowNumChangedEvent(PDSContentWindowNumChangedEvent inEvent)
        {
            base.OnPDSContentWindowNumChangedEvent(inEvent);
            if (!IsPublished && null != statusBar)
            {
                statusBar.StatusBarView.SetPublishBtnEnable(!VRMeetingPDSContentWindowNumManager.Instance.IsOverPublishedPdfNumberLimit());
            }
            else if (null != statusBar && null != myPublishedContentWindowData
                && (myPublishedContentWindowData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id || string.IsNullOrEmpty(myPublishedContentWindowData.ownerId)))
            {
                // An empty ownerId counts as one's own here; a window owned by another user has
                // neither button changed.
                statusBar.StatusBarView.SetUnPublishBtnEnable(!VRMeetingPDSContentWindowNumManager.Instance.IsOverPrivatePdfNumberLimit());
            }
        }

        // The bar's page buttons: within the file's pages; the others are told the page of a published window and the
        // service keeps it (as the picture window keeps its zoom) for those who fetch the window later.
        public void ShowNextPage()
        {
            // The page stays on the last page, e.g. page 5 of 5 asks for 5 again, which still
            // reloads it and tells the others. Without a displayer the page never advances.
            ShowPageAndTellOthers(null != displayer && currentPage < displayer.TotalPageNum ? currentPage + 1 : currentPage);
        }

        public void ShowPreviousPage()
        {
            // Page 1 stays on 1.
            ShowPageAndTellOthers(currentPage > 1 ? currentPage - 1 : 1);
        }

        private void ShowPageAndTellOthers(int inPageIndex)
        {
            Debug.Log("[PDSContentWindowPdfMenuController][ShowPageAndTellOthers] page : " + inPageIndex);
            ShowPage(inPageIndex);
            // Only a published window with a guid tells the others; a private window just changes
            // its page locally.
            if (null != MyPublishedContentWindowData && !string.IsNullOrEmpty(MyPublishedContentWindowData.guid))
            {
                // Sends currentPage as ShowPage left it, which is the requested page unless
                // ShowPage returned early.
                VRMeetingMultiplayerManager.instance.SendPdfContentWindowChangePageMessage(MyPublishedContentWindowData.guid, currentPage);
                myPublishedContentWindowData.extraData = JsonUtility.ToJson(new PDSDisplayPdfParam(currentPage, 0, 0, 1, 1));
                UpdatePublishedContentWindowInputData tempData = myPublishedContentWindowData;
                tempData.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                // No callbacks are given, so nothing waits for the reply.
                new VrMeetingWebServiceHelper().UpdateContentWindowDataRequest(tempData, null, null, false);
            }
        }

        public void BeRequestToShowSpecificPage(int inPageIndex)
        {
            Debug.Log("[PDSContentWindowPdfMenuController][BeRequestToShowSpecificPage] page : " + inPageIndex);
            // Only shows the page; unlike ShowPageAndTellOthers it sends no message and writes
            // nothing to the service.
            ShowPage(inPageIndex);
        }

        private void ShowPage(int inPageIndex)
        {
            if (null == dataPackage || null == displayer)
            {
                return;
            }

            // Set before the load completes. The completion callback reads currentPage when it
            // runs, so if another page is asked for meanwhile, the text shows the later page.
            currentPage = inPageIndex;
            displayer.Show(dataPackage.fileData, new PDSDisplayPdfParam(inPageIndex, 0, 0, 1, 1), delegate (object inObj)
            {
                // TotalPageNum is known once the file is loaded; ShowNextPage uses the same value
                // as its upper bound.
                statusBar.StatusBarView.SetPageText(currentPage, displayer.TotalPageNum);
                // The PDF is loaded: the telemetry times its opening up to here.
                EventBus.TriggerEvent(new PdfStatusCompleteEvent());
            });
        }
    }
}
