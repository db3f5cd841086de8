/*
 * Mutable payload giving the hand plus the initial position and rotation for a spawned capture
 * object.
 */
using UnityEngine;

namespace VRMeeting.Events.ScreenCapture
{
    public class ScreenCaptureObjectSpawnEvent
    {
        public CommonComponent.Hand hand;
        public Vector3 transformInitPosition;
        /// <summary>
        /// Rotation is a Vector3 with three components, not a Quaternion.
        /// </summary>
        public Vector3 transformInitRotation;

        public ScreenCaptureObjectSpawnEvent(CommonComponent.Hand hand, Vector3 initPosition, Vector3 initRotation)
        {
            this.hand = hand;
            this.transformInitPosition = initPosition;
            this.transformInitRotation = initRotation;
        }
    }
}
