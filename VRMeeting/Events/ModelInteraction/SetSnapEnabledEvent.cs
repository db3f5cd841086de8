/*
 * Holds an owner string, the target GameObject and a snapToGrid flag, stored exactly as passed; a
 * null target is not rejected here, so any check falls to the listener.
 */
using UnityEngine;

namespace VRMeeting.Events.ModelInteraction
{
    // Asks ModelControlHelper to change one setting of a model's control (the owner's model context menu raises it).
    public class SetSnapEnabledEvent
    {
        public readonly string modelControlOwner;
        public readonly GameObject targetObject;
        public readonly bool snapToGrid;

        public SetSnapEnabledEvent(string modelControlOwner, GameObject targetObj, bool snapToGrid)
        {
            this.modelControlOwner = modelControlOwner;
            targetObject = targetObj;
            this.snapToGrid = snapToGrid;
        }
    }
}
