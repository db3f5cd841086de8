/*
 * Wraps one WhiteboardDataSet from VRMeeting.Whiteboard in a read-only field set by the
 * constructor.
 */
using VRMeeting.Whiteboard;

namespace VRMeeting.Events.Whiteboard
{
    public class RetrieveWhiteboardListEvent
    {
        public readonly WhiteboardDataSet whiteboardDataSet;

        public RetrieveWhiteboardListEvent(WhiteboardDataSet whiteboardDataSet)
        {
            this.whiteboardDataSet = whiteboardDataSet;
        }
    }
}
