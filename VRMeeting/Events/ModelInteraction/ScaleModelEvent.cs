/*
 * Bundles an owner string, a target GameObject and a float scale, all fixed at construction and
 * passed to listeners as given.
 */
using UnityEngine;

namespace VRMeeting.Events.ModelInteraction
{
    // Asks ModelControlHelper to change one setting of a model's control (the owner's model context menu raises it).
    public class ScaleModelEvent
    {
        public readonly string modelControlOwner;
        public readonly GameObject targetObject;
        public readonly float scale;

        public ScaleModelEvent(string modelControlOwner, GameObject targetObj, float scale)
        {
            this.modelControlOwner = modelControlOwner;
            // The parameter is named targetObj, so this line needs no this., unlike the other two
            // assignments.
            targetObject = targetObj;
            this.scale = scale;
        }
    }
}
