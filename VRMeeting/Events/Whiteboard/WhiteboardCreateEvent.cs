/*
 * Pairs a panel GameObject with an int board index; the index is an int, while the other
 * whiteboard messages use long ids.
 */
using UnityEngine;

namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardCreateEvent
    {
        public readonly GameObject panelObj;
        public readonly int boardIdx;

        public WhiteboardCreateEvent(GameObject panelObj, int boardIdx)
        {
            this.panelObj = panelObj;
            this.boardIdx = boardIdx;
        }
    }
}
