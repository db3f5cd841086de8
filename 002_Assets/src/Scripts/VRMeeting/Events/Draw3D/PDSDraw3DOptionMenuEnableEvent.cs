using UnityEngine;

namespace VRMeeting.Events.Draw3D
{
    // The drawing pen's option menu is opened (optionally at a spawn pose) or closed.
    public class PDSDraw3DOptionMenuEnableEvent
    {
        public readonly bool isEnable;
        public readonly bool setSpawnLocation;
        public readonly Vector3 spawnPosition;
        public readonly Quaternion spawnRotation;

        public PDSDraw3DOptionMenuEnableEvent(bool isEnable)
        {
            this.isEnable = isEnable;
        }

        public PDSDraw3DOptionMenuEnableEvent(bool isEnable, Vector3 spawnPosition, Quaternion spawnRotation)
        {
            this.isEnable = isEnable;
            setSpawnLocation = true;
            this.spawnPosition = spawnPosition;
            this.spawnRotation = spawnRotation;
        }
    }
}
