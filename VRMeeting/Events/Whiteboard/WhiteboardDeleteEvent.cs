/*
 * Carries one long board id, read-only after construction, with no validation.
 */
namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardDeleteEvent
    {
        public readonly long boardId;

        public WhiteboardDeleteEvent(long boardId)
        {
            this.boardId = boardId;
        }
    }
}
