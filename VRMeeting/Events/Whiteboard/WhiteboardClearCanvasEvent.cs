/*
 * Carries a board id plus isStart and isSucc flags, all three required by the constructor and
 * read-only afterwards.
 */
namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardClearCanvasEvent
    {
        public readonly long boardId;
        public readonly bool isStart;
        public readonly bool isSucc;

        public WhiteboardClearCanvasEvent(long boardId, bool isStart, bool isSucc)
        {
            this.boardId = boardId;
            this.isStart = isStart;
            this.isSucc = isSucc;
        }
    }
}
