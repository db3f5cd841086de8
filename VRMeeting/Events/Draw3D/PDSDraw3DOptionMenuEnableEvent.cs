/*
 * Event carrying whether to open or close the options menu, plus read-only spawn placement fields
 * (position, rotation, scale) and a flag saying whether to use them.
 */
using UnityEngine;

namespace VRMeeting.Events.Draw3D
{
    /// <summary>The 3D drawing options menu is opened (where given, or in front of the user) or closed.</summary>
    public class PDSDraw3DOptionMenuEnableEvent
    {
        public readonly bool isEnable;
        public readonly bool setSpawnLocation;
        public readonly Vector3 spawnPosition;
        public readonly Quaternion spawnRotation;
        public readonly Vector3 spawnScale;

        public PDSDraw3DOptionMenuEnableEvent(bool isEnable)
        {
            this.isEnable = isEnable;
        }
    }
}
