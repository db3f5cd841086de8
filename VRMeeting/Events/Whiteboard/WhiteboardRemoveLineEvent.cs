/*
 * Pairs a long board id with a string line id, both read-only after construction.
 */
namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardRemoveLineEvent
    {
        public readonly long boardId;
        public readonly string lineId;

        public WhiteboardRemoveLineEvent(long boardId, string lineId)
        {
            this.boardId = boardId;
            this.lineId = lineId;
        }
    }
}
