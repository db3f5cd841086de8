/*
 * Holds the genie button press that asked for a note menu, and the transform the new menu aligns
 * to.
 */
using VRMeeting.Events.UI;
using UnityEngine;

namespace VRMeeting.Events.Note
{
    public class CreateNoteMenuEvent
    {
        public readonly GeneiButtonPressEvent targetEvent;
        public readonly Transform alignmentTarget;

        public CreateNoteMenuEvent(GeneiButtonPressEvent inEvent, Transform inTrans)
        {
            targetEvent = inEvent;
            alignmentTarget = inTrans;
        }
    }
}
