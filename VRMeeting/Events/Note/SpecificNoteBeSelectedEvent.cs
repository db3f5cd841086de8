/*
 * Holds the note GameObject that was selected, fixed at construction.
 */
using UnityEngine;

namespace VRMeeting.Events.Note
{
    public class SpecificNoteBeSelectedEvent
    {
        public readonly GameObject selectedNoteGo;

        public SpecificNoteBeSelectedEvent(GameObject inGo)
        {
            selectedNoteGo = inGo;
        }
    }
}
