using UnityEngine;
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
