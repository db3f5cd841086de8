/*
 * Holds one file record in a public field, stored by the constructor as given, null included.
 */
namespace VRMeeting.PDS.UI.ContentWindow
{
    // What a PDF window is opened with: the file of the cloud storage.
    public class PDSPdfDataPackage
    {
        public Events.UI.FileOpUiEvents.SingleFileData fileData;

        public PDSPdfDataPackage(Events.UI.FileOpUiEvents.SingleFileData inFileData)
        {
            this.fileData = inFileData;
        }
    }
}
