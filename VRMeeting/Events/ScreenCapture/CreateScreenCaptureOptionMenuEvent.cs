/*
 * Read-only payload with the hand holding the tool plus a full transform (position, rotation and
 * scale) for spawning an option menu.
 */
using UnityEngine;

namespace VRMeeting.Events.ScreenCapture
{
    public class CreateScreenCaptureOptionMenuEvent
    {
        public readonly CommonComponent.Hand toolHand;
        /// <summary>
        /// Vector3 and Quaternion are structs, so these readonly fields hold copies the sender
        /// cannot later alter.
        /// </summary>
        public readonly Vector3 spawnPosition;
        public readonly Quaternion spawnRotation;
        public readonly Vector3 spawnScale;

        public CreateScreenCaptureOptionMenuEvent(CommonComponent.Hand toolHand, Vector3 spawnPosition, Quaternion spawnRotation, Vector3 spawnScale)
        {
            this.toolHand = toolHand;
            this.spawnPosition = spawnPosition;
            this.spawnRotation = spawnRotation;
            this.spawnScale = spawnScale;
        }
    }
}
