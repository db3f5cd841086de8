/*
 * Pairs a long board id with an isSucc flag, both read-only after construction.
 */
namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardDeleteResultEvent
    {
        public readonly long boardId;
        public readonly bool isSucc;

        public WhiteboardDeleteResultEvent(long boardId, bool isSucc)
        {
            this.boardId = boardId;
            this.isSucc = isSucc;
        }
    }
}
