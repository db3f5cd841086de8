/*
 * Carries everything a receiver needs to show a shared PDF on the same screen in the same view:
 * file, folder, page, pan, scale and a blob link.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>A player shared a PDF on a screen.</summary>
    public class VRMeetingMultiplayerSharePdfEvent : VRMeetingMultiplayerBaseEvent
    {
        /// <summary>
        /// Index of the screen the PDF goes to; the unshare message names the screen by the same
        /// index.
        /// </summary>
        public readonly int screenIndex;
        public readonly string filename;
        public readonly string underFolder;
        public readonly int pageIndex;
        /// <summary>
        /// Pan offsets and scale of the shared page, so receivers open at the sender's view rather
        /// than a default one.
        /// </summary>
        public readonly float moveX;
        public readonly float moveY;
        public readonly float scale;
        public readonly string blobUrl;

        /// <summary>
        /// All eight payload values are required and copied one to one into readonly fields.
        /// </summary>
        public VRMeetingMultiplayerSharePdfEvent(string senderPlayerId, int screenIndex, string filename, string underFolder, int pageIndex,
            float moveX, float moveY, float scale, string blobUrl) : base(senderPlayerId)
        {
            this.screenIndex = screenIndex;
            this.filename = filename;
            this.underFolder = underFolder;
            this.pageIndex = pageIndex;
            this.moveX = moveX;
            this.moveY = moveY;
            this.scale = scale;
            this.blobUrl = blobUrl;
        }
    }
}
