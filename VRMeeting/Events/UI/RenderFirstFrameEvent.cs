/*
 * Tells listeners which kind of content rendered its first frame, as one FileType value.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The first frame of a movie or presentation was rendered.
    /// </summary>
    public class RenderFirstFrameEvent
    {
        public readonly FileType fileType;

        public RenderFirstFrameEvent(FileType fileType)
        {
            this.fileType = fileType;
        }
    }
}
