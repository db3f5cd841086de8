/*
 * Carries a board id, the PDSContentWindowWhiteboardController for that window and an isMine flag,
 * matching the open message field for field; all three are required and read-only.
 */
using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardWindowCloseEvent
    {
        public readonly long boardId;
        public readonly PDSContentWindowWhiteboardController whiteboardController;
        public readonly bool isMine;

        public WhiteboardWindowCloseEvent(long boardId, PDSContentWindowWhiteboardController whiteboardController,
            bool isMine)
        {
            this.boardId = boardId;
            this.whiteboardController = whiteboardController;
            this.isMine = isMine;
        }
    }
}
