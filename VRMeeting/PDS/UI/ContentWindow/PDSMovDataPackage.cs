/*
 * Adds nothing to the NORVATEC movie package: its only constructor passes the file data to the
 * base, so PDS code gets the same data under its own type.
 */
using VRMeeting.NORVATEC.UI.ContentWindow;
using static VRMeeting.Events.UI.FileOpUiEvents;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// What the file browser opens a movie window with (the movie file and whether to open it as a 360 video): the
    /// NORVATEC movie data package under the PDS name.
    /// </summary>
    public class PDSMovDataPackage : NORVATECMovDataPackage
    {
        public PDSMovDataPackage(SingleFileData inFileData) : base(inFileData)
        {
        }
    }
}
