/*
 * Turns the bar's buttons into calls on the parent PDF menu, cast once in Awake. Publish,
 * unpublish and page buttons raise a ClickEvent whether or not the menu was found. A published
 * window's data reaches the service through UpdateContentWindowDataToServer, which records the
 * window's transform before the request.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.PDS.UI.Panel
{
    // The PDF window's bar: its page buttons turn the window's pages (the PPT bar's page handlers were made from it and
    // still log under its name).
    public class PDSStatusBarForPdfWindowController : PDSStatusBarBaseController
    {
        private PDSContentWindowPdfMenuController pdfMenuController;

        protected override void Awake()
        {
            base.Awake();
            // If the parent is not a PDF menu, this stays null for the bar's life, and every
            // button then skips the menu call.
            pdfMenuController = parentUiStackObj as PDSContentWindowPdfMenuController;
            if (pdfMenuController == null)
            {
                Debug.LogError("[PDSStatusBarForPdfWindowController][Awake] Unable to get pdfMenuController");
            }
        }

        public override void OnPublishBtnClick()
        {
            Debug.Log("[PDSStatusBarForPdfWindowController][OnPublishBtnClick]");
            if (pdfMenuController != null)
            {
                pdfMenuController.PublishWindow();
            }
            EventBus.TriggerEvent(new ClickEvent());
        }

        public override void OnUnPublishBtnClick()
        {
            Debug.Log("[PDSStatusBarForPdfWindowController][OnUnPublishBtnClick]");
            //check if pdf content is private and over the limit (as the picture and PPT bars do)
            if (ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPrivatePdfNumberLimit())
            {
                // Over the private PDF limit the window simply stays published; the ClickEvent is
                // still raised.
                Debug.Log("[PDSStatusBarForPdfWindowController][OnUnPublishBtnClick] Private pdf is over limit, unable to unpublish this pdf window");
            }
            else if (pdfMenuController != null)
            {
                pdfMenuController.UnPublishWindow();
            }
            EventBus.TriggerEvent(new ClickEvent());
        }

        public override void OnCloseBtnClick()
        {
            Debug.Log("[PDSStatusBarForPdfWindowController][OnCloseBtnClick]");
            // The base close runs before the PDF menu closes the window.
            base.OnCloseBtnClick();
            if (pdfMenuController != null)
            {
                pdfMenuController.CloseWindow();
            }
        }

        // A published window's move or scale, as the other windows' bars send it: the service keeps the window where it
        // now is, then the base bar tells the others.
        protected override void UpdateContentWindowDataToServer(CallbackDefs.VoidDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            // Order matters: the base call runs first, then the current transform is written into
            // the published data, so the request carries where the window is now. The response
            // string is dropped and inCb runs; failures reach inErrCb.
            base.UpdateContentWindowDataToServer(inCb, inErrCb);
            parentUiStackObj.RecordTransformAndUpdateToPublishedContentWindowData();
            new VrMeetingWebServiceHelper().UpdateContentWindowDataRequest(parentUiStackObj.MyPublishedContentWindowData, delegate (string inStr)
            {
                inCb?.Invoke();
            }, inErrCb, false);
        }

        public void OnNextPageBtnClick()
        {
            Debug.Log("[PDSStatusBarForPdfWindowController][OnNextPageBtnClick]");

            if (pdfMenuController != null)
            {
                // Page turning goes to the menu; the ClickEvent is raised even without one.
                pdfMenuController.ShowNextPage();
            }

            //notify others we have clicked (by any hand)
            EventBus.TriggerEvent(
                new ClickEvent()
            );
        }

        public void OnPreviousPageBtnClick()
        {
            Debug.Log("[PDSStatusBarForPdfWindowController][OnPreviousPageBtnClick]");

            if (pdfMenuController != null)
            {
                pdfMenuController.ShowPreviousPage();
            }

            //notify others we have clicked (by any hand)
            EventBus.TriggerEvent(
                new ClickEvent()
            );
        }
    }
}
