/*
 * Tells listeners which kind of file was shared, as one readonly FileType.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// A file was shared with the room.
    /// </summary>
    public class ShareFileEvent
    {
        public readonly FileType fileType;

        public ShareFileEvent(FileType fileType)
        {
            this.fileType = fileType;
        }
    }
}
