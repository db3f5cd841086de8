/*
 * Tells listeners which kind of file finished opening, as one readonly FileType value.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// A file finished opening.
    /// </summary>
    public class OpenFileCompleteEvent
    {
        public readonly FileType fileType;

        public OpenFileCompleteEvent(FileType fileType)
        {
            this.fileType = fileType;
        }
    }
}
