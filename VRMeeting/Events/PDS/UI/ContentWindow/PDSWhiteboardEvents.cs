/*
 * Drawing pen messages for the whiteboard: open and close carry only a hand, while the option menu
 * and pen tool toggles also carry the long id of the board they act on.
 */
namespace VRMeeting.Events.PDS.UI.ContentWindow
{
    public class PDSWhiteboardCloseDrawingPenEvent
    {
        // left or right hand
        public readonly CommonComponent.Hand CloseHand;

        public PDSWhiteboardCloseDrawingPenEvent(CommonComponent.Hand inHand)
        {
            CloseHand = inHand;
        }
    }

    public class PDSWhiteboardOpenDrawingPenEvent
    {
        // left or right hand
        public readonly CommonComponent.Hand OpenHand;

        public PDSWhiteboardOpenDrawingPenEvent(CommonComponent.Hand inHand)
        {
            OpenHand = inHand;
        }
    }

    public class PDSWhiteboardToggleOptionMenuEvent
    {
        public readonly long boardId;

        // left or right hand
        public readonly CommonComponent.Hand OpenHand;

        public PDSWhiteboardToggleOptionMenuEvent(long boardId, CommonComponent.Hand inHand)
        {
            this.boardId = boardId;
            OpenHand = inHand;
        }
    }

    /// <summary>
    /// Same shape as the option menu toggle, board id then hand, but a separate type; in both
    /// toggles the hand field is named OpenHand.
    /// </summary>
    public class PDSWhiteboardTogglePenToolEvent
    {
        public readonly long boardId;

        // left or right hand
        public readonly CommonComponent.Hand OpenHand;

        public PDSWhiteboardTogglePenToolEvent(long boardId, CommonComponent.Hand inHand)
        {
            this.boardId = boardId;
            OpenHand = inHand;
        }
    }
}
