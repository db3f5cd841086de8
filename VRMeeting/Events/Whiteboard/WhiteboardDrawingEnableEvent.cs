/*
 * Carries a board id, the CommonComponent.Hand involved and an enable flag, all three required and
 * read-only after construction.
 */
namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardDrawingEnableEvent
    {
        public readonly long boardId;
        public readonly CommonComponent.Hand hand;
        public readonly bool isEnable;

        public WhiteboardDrawingEnableEvent(long boardId, CommonComponent.Hand hand, bool isEnable)
        {
            this.boardId = boardId;
            this.hand = hand;
            this.isEnable = isEnable;
        }
    }
}
