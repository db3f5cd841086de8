/*
 * Wraps one SingleWhiteboardData from VRMeeting.Whiteboard in a read-only field set at
 * construction.
 */
using VRMeeting.Whiteboard;

namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardCreateResultEvent
    {
        public readonly SingleWhiteboardData whiteboardData;

        public WhiteboardCreateResultEvent(SingleWhiteboardData whiteboardData)
        {
            this.whiteboardData = whiteboardData;
        }
    }
}
