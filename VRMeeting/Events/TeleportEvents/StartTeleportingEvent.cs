/*
 * Bundles a teleport target position and facing direction with optional forced, rotation and angle
 * settings, all read-only after construction.
 */
using UnityEngine;

namespace VRMeeting.Events.TeleportEvents
{
    public class StartTeleportingEvent
    {
        public readonly Vector3 targetPosition;
        public readonly Vector3 targetDirection;
        public readonly bool isForcedTeleport;
        public readonly bool isRotation;
        public readonly float rotationAngle;

        /// <summary>
        /// Only the two vectors are required; omitted options leave isForcedTeleport and isRotation
        /// false and rotationAngle at 0.
        /// </summary>
        public StartTeleportingEvent(Vector3 targetPosition,
            Vector3 targetDirection,
            bool isForcedTeleport = false,
            bool isRotation = false,
            float rotationAngle = 0.0f)
        {
            this.targetPosition = targetPosition;
            this.targetDirection = targetDirection;
            this.isForcedTeleport = isForcedTeleport;
            this.isRotation = isRotation;
            this.rotationAngle = rotationAngle;
        }
    }
}
