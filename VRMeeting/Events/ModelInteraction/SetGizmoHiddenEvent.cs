/*
 * Bundles an owner string, a target GameObject and a hidden flag; the GameObject is held by
 * reference, so listeners act on the same scene instance the sender passed, not a copy.
 */
using UnityEngine;

namespace VRMeeting.Events.ModelInteraction
{
    // Asks ModelControlHelper to change one setting of a model's control (the owner's model context menu raises it).
    public class SetGizmoHiddenEvent
    {
        public readonly string modelControlOwner;
        public readonly GameObject targetObject;
        public readonly bool hidden;

        public SetGizmoHiddenEvent(string modelControlOwner, GameObject targetObj, bool hidden)
        {
            this.modelControlOwner = modelControlOwner;
            targetObject = targetObj;
            this.hidden = hidden;
        }
    }
}
