/*
 * Holds the GameObject whose note menu is to be closed, fixed at construction.
 */
using UnityEngine;

namespace VRMeeting.Events.Note
{
    public class CloseNoteMenuEvent
    {
        public readonly GameObject targetGo;

        public CloseNoteMenuEvent(GameObject inTargetGo)
        {
            targetGo = inTargetGo;
        }
    }
}
