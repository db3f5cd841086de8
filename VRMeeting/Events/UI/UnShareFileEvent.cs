/*
 * Tells listeners which kind of file stopped being shared, as one FileType.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// A file was no longer shared with the room.
    /// </summary>
    public class UnShareFileEvent
    {
        public readonly FileType fileType;

        public UnShareFileEvent(FileType fileType)
        {
            this.fileType = fileType;
        }
    }
}
