/*
 * Holds a note GameObject and whether it should be public, both readonly.
 */
using UnityEngine;

namespace VRMeeting.Events.Note
{
    public class UpdatePublicNoteEvent
    {
        public readonly GameObject targetGo;
        public readonly bool isPublic;

        public UpdatePublicNoteEvent(GameObject inTargetGo, bool inPublic)
        {
            targetGo = inTargetGo;
            isPublic = inPublic;
        }
    }
}
