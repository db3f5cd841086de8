using UnityEngine;
using VRMeeting.Data;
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

        private PDSPdfDataPackage dataPackage;
        private int currentPage = 1;

        public override void Open(object inInfo)
        {
            Debug.Log("[PDSContentWindowPdfMenuController][Open]");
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

        // A published window's data, from its owner's publish: the file to show.
        public override void SetupPublishedContentWindowData(PublishedContentWindowData inData)
        {
            Debug.Log("[PDSContentWindowPdfMenuController][SetupPublishedContentWindowData]");
            if (IsDestroyed)
            {
                return;
            }

            base.SetupPublishedContentWindowData(inData);
            if (null != inData)
            {
                transform.position = new Vector3(inData.posX, inData.posY, inData.posZ);
                transform.rotation = Quaternion.Euler(inData.rotEulerX, inData.rotEulerY, inData.rotEulerZ);
                transform.localScale = new Vector3(inData.scaleX, inData.scaleY, inData.scaleZ);

                FileOpUiEvents.SingleFileData fileData = JsonUtility.FromJson<FileOpUiEvents.SingleFileData>(inData.genericData);
                if (null != fileData)
                {
                    dataPackage = new PDSPdfDataPackage(fileData);
                    statusBar.StatusBarView.SetTitleText(fileData.name);
                    ShowPage(currentPage);
                }
            }
        }

        // The bar's page buttons: within the file's pages; the others are told the page of a published window.
        public void ShowNextPage()
        {
            ShowPageAndTellOthers(null != displayer && currentPage < displayer.TotalPageNum ? currentPage + 1 : currentPage);
        }

        public void ShowPreviousPage()
        {
            ShowPageAndTellOthers(currentPage > 1 ? currentPage - 1 : 1);
        }

        private void ShowPageAndTellOthers(int inPageIndex)
        {
            Debug.Log("[PDSContentWindowPdfMenuController][ShowPageAndTellOthers] page : " + inPageIndex);
            ShowPage(inPageIndex);
            if (null != MyPublishedContentWindowData && !string.IsNullOrEmpty(MyPublishedContentWindowData.guid))
            {
                VRMeetingMultiplayerManager.instance.SendPdfContentWindowChangePageMessage(MyPublishedContentWindowData.guid, currentPage);
            }
        }

        public void BeRequestToShowSpecificPage(int inPageIndex)
        {
            Debug.Log("[PDSContentWindowPdfMenuController][BeRequestToShowSpecificPage] page : " + inPageIndex);
            ShowPage(inPageIndex);
        }

        private void ShowPage(int inPageIndex)
        {
            if (null == dataPackage || null == displayer)
            {
                return;
            }

            currentPage = inPageIndex;
            displayer.Show(dataPackage.fileData, new PDSDisplayPdfParam(inPageIndex, 0, 0, 1, 1), delegate (object inObj)
            {
                statusBar.StatusBarView.SetPageText(currentPage, displayer.TotalPageNum);
            });
        }
    }
}
