/*
 * WhiteboardDevice builds this holder with scale 2 when it opens or creates a board. The
 * parameterless constructor leaves scale at 1 and castScreenIndex at -1. WhiteboardName is derived
 * from boardIdx alone, so board 2 reads "Whiteboard 2".
 */
namespace VRMeeting.Whiteboard
{
    // What opens a whiteboard window (and travels with it when it is published): which of the user's boards (its
    // number and its id at the web service), the window's scale, and the big screen it is cast to (-1: none).
    [System.Serializable]
    public class WhiteboardDataPackage
    {
        public int boardIdx;
        public long boardId;
        public float scale = 1f;
        public int castScreenIndex = -1;

        public WhiteboardDataPackage()
        {
        }

        public WhiteboardDataPackage(int inBoardIdx, long inBoardId, float inScale)
        {
            boardIdx = inBoardIdx;
            boardId = inBoardId;
            scale = inScale;
        }

        public string WhiteboardName
        {
            get { return "Whiteboard " + boardIdx; }
        }
    }
}
