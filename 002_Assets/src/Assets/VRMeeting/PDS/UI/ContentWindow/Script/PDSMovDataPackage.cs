using static VRMeeting.Events.UI.FileOpUiEvents;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// What the file browser opens a movie window with: the movie file and whether to open it as a 360 video.
    /// </summary>
    public class PDSMovDataPackage
    {
        public SingleFileData fileData;
        public bool isOpenWith360Mode = false;

        public PDSMovDataPackage(SingleFileData inFileData)
        {
            this.fileData = inFileData;
        }
    }
}
