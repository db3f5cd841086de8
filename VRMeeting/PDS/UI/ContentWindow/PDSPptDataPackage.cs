/*
 * Same shape as the PDF package: one public file record, stored as given by the constructor.
 */
namespace VRMeeting.PDS.UI.ContentWindow
{
    // What a slides window is opened with: the file of the cloud storage.
    public class PDSPptDataPackage
    {
        public Events.UI.FileOpUiEvents.SingleFileData fileData;

        public PDSPptDataPackage(Events.UI.FileOpUiEvents.SingleFileData inFileData)
        {
            this.fileData = inFileData;
        }
    }
}
