/*
 * Carries one read-only enable flag and, unlike the drawing message, no board id.
 */
namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardEraserEnableEvent
    {
        public readonly bool isEnable;

        public WhiteboardEraserEnableEvent(bool isEnable)
        {
            this.isEnable = isEnable;
        }
    }
}
