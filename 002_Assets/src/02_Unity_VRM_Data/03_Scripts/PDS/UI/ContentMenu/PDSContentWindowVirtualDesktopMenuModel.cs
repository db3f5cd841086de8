using VRMeeting.Data;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// [PDS virtual desktop window] the window's data to publish: its published data once it has some, a local copy
    /// before.
    /// </summary>
    public class PDSContentWindowVirtualDesktopMenuModel
    {
        private PDSContentWindowVirtualDesktopMenuController contentWindow;
        private readonly PublishedContentWindowData localData = new PublishedContentWindowData();

        public UpdatePublishedContentWindowInputData ContentWindowData
        {
            get { return Data; }
        }

        private PublishedContentWindowData Data
        {
            get
            {
                if (null != contentWindow && null != contentWindow.MyPublishedContentWindowData)
                {
                    return contentWindow.MyPublishedContentWindowData;
                }
                return localData;
            }
        }

        public void UpdateContentWindowData(PDSContentWindowVirtualDesktopMenuController inPDSContentWindow)
        {
            contentWindow = inPDSContentWindow;
        }

        public void SetGenericData(string inGenericData)
        {
            Data.genericData = inGenericData;
        }
    }
}
