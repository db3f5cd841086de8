namespace VRMeeting.PDS.UI.ContentWindow
{
    // The data of a picture window as it is published: the file (generic data) and how the picture is moved and
    // zoomed (extra data). Kept in the window's published data once published, in the model's own until then.
    public class PDSContentWindowPicMenuModel
    {
        private PDSContentWindowPicMenuController contentWindow;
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
                    return contentWindow.MyPublishedContentWindowData;
                return localData;
            }
        }

        public void UpdateContentWindowData(PDSContentWindowPicMenuController inPDSContentWindow)
        {
            contentWindow = inPDSContentWindow;
        }

        public void SetGenericData(string inGenericData)
        {
            Data.genericData = inGenericData;
        }

        public string GetExtraData()
        {
            return Data.extraData;
        }

        public void SetExtraData(string inExtraData)
        {
            Data.extraData = inExtraData;
        }
    }
}
