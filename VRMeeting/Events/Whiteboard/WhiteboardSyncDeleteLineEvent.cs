/*
 * Same board-id and line-id pair as the remove-line message, in a separate type.
 */
namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardSyncDeleteLineEvent
    {
        public readonly long boardId;
        public readonly string lineId;

        public WhiteboardSyncDeleteLineEvent(long boardId, string lineId)
        {
            this.boardId = boardId;
            this.lineId = lineId;
        }
    }
}
