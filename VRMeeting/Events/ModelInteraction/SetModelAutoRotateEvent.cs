/*
 * Holds the owner string, the GameObject to act on and an autoRotate flag; all three are readonly
 * once the constructor runs, and a null owner or target is stored without complaint.
 */
using UnityEngine;

namespace VRMeeting.Events.ModelInteraction
{
    // Asks ModelControlHelper to change one setting of a model's control (the owner's model context menu raises it).
    public class SetModelAutoRotateEvent
    {
        public readonly string modelControlOwner;
        public readonly GameObject targetObject;
        public readonly bool autoRotate;

        public SetModelAutoRotateEvent(string modelControlOwner, GameObject targetObj, bool autoRotate)
        {
            this.modelControlOwner = modelControlOwner;
            targetObject = targetObj;
            this.autoRotate = autoRotate;
        }
    }
}
