/*
 * Carries a board id, a Draw3D WhiteboardLine and an isNewLine flag, all read-only and required by
 * the constructor.
 */
using Draw3D;

namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardAddLineEvent
    {
        public readonly long boardId;
        public readonly WhiteboardLine line;
        public readonly bool isNewLine;

        public WhiteboardAddLineEvent(long boardId, WhiteboardLine line, bool isNewLine)
        {
            this.boardId = boardId;
            this.line = line;
            this.isNewLine = isNewLine;
        }
    }
}
