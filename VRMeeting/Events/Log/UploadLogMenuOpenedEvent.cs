/*
 * Signals that the upload log menu opened, and records whether viewer mode was on.
 */
namespace VRMeeting.Events.Log
{
    public class UploadLogMenuOpenedEvent
    {
        public readonly bool isViewerMode;

        public UploadLogMenuOpenedEvent(bool isViewerMode)
        {
            this.isViewerMode = isViewerMode;
        }
    }
}
