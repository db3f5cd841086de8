/*
 * Wraps one file's SingleFileData for a movie window, with a flag, false until set, that asks for
 * the file to open in 360 mode.
 */
using UnityEngine;
// using VRMeeting.UI.FileOp;
using static VRMeeting.Events.UI.FileOpUiEvents;



namespace VRMeeting.NORVATEC.UI.ContentWindow {
    public class NORVATECMovDataPackage {
        public SingleFileData fileData;
        public bool isOpenWith360Mode = false;
        public NORVATECMovDataPackage(SingleFileData inFileData) {
            this.fileData = inFileData;

        }
    }
}
