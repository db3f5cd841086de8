/*
 * Carries a board id, whether a touch starts, the touching CommonComponent.Hand and an isAutoDraw
 * flag.
 */
namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardTouchEvent
    {
        public readonly long boardId;
        public readonly bool isTouchStart;
        public readonly CommonComponent.Hand touchedHand;
        public readonly bool isAutoDraw;

        public WhiteboardTouchEvent(long boardId, bool isTouchStart, CommonComponent.Hand hand, bool isAutoDraw)
        {
            this.boardId = boardId;
            this.isTouchStart = isTouchStart;
            // The constructor's hand parameter is stored under the name touchedHand.
            this.touchedHand = hand;
            this.isAutoDraw = isAutoDraw;
        }
    }
}
