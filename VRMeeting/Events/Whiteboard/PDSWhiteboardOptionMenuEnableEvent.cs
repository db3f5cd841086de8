/*
 * Carries an enable flag and an optional spawn position, rotation and scale; setSpawnLocation
 * records which constructor built the message.
 */
using UnityEngine;

namespace VRMeeting.Events.Whiteboard
{
    public class PDSWhiteboardOptionMenuEnableEvent
    {
        public readonly bool isEnable;
        public readonly bool setSpawnLocation;
        public readonly Vector3 spawnPosition;
        public readonly Quaternion spawnRotation;
        public readonly Vector3 spawnScale;

        /// <summary>
        /// Leaves the three spawn fields at their default values, zero vectors and an all-zero
        /// quaternion, so receivers must check setSpawnLocation before using them.
        /// </summary>
        public PDSWhiteboardOptionMenuEnableEvent(bool isEnable)
        {
            this.isEnable = isEnable;
            setSpawnLocation = false;
        }

        public PDSWhiteboardOptionMenuEnableEvent(bool isEnable,
            Vector3 spawnPosition, Quaternion spawnRotation, Vector3 spawnScale)
        {
            this.isEnable = isEnable;
            setSpawnLocation = true;
            this.spawnPosition = spawnPosition;
            this.spawnRotation = spawnRotation;
            this.spawnScale = spawnScale;
        }
    }
}
