/*
 * Holds an owner string, the target GameObject and a worldSpace flag; readonly keeps the reference
 * fixed, but not the GameObject's own state, which others may still change.
 */
using UnityEngine;

namespace VRMeeting.Events.ModelInteraction
{
    // Asks ModelControlHelper to change one setting of a model's control (the owner's model context menu raises it).
    public class SetWorldSpaceModeEvent
    {
        public readonly string modelControlOwner;
        public readonly GameObject targetObject;
        public readonly bool worldSpace;

        public SetWorldSpaceModeEvent(string modelControlOwner, GameObject targetObj, bool worldSpace)
        {
            this.modelControlOwner = modelControlOwner;
            targetObject = targetObj;
            this.worldSpace = worldSpace;
        }
    }
}
