/*
 * Keeps the generic data string of a slides window, written to the controller's published window
 * data when the controller has one and to a private fallback object otherwise. A controller has to
 * be attached with UpdateContentWindowData before SetGenericData can reach its published data.
 */
namespace VRMeeting.PDS.UI.ContentWindow
{
    // The data of a slides window as it is published: the file (generic data). Kept in the window's published data
    // once published, in the model's own until then.
    public class PDSContentWindowPptMenuModel
    {
        private PDSContentWindowPptMenuController contentWindow;
        private readonly PublishedContentWindowData localData = new PublishedContentWindowData();

        public UpdatePublishedContentWindowInputData ContentWindowData
        {
            get { return Data; }
        }

        /// <summary>
        /// Picked again on every access. A value written to localData before the controller has
        /// published data stays there and is not copied into the published object later.
        /// </summary>
        private PublishedContentWindowData Data
        {
            get
            {
                if (null != contentWindow && null != contentWindow.MyPublishedContentWindowData)
                    return contentWindow.MyPublishedContentWindowData;
                return localData;
            }
        }

        /// <summary>
        /// Only stores the reference. Passing null makes Data fall back to localData again.
        /// </summary>
        public void UpdateContentWindowData(PDSContentWindowPptMenuController inPDSContentWindow)
        {
            contentWindow = inPDSContentWindow;
        }

        public void SetGenericData(string inGenericData)
        {
            Data.genericData = inGenericData;
        }
    }
}
