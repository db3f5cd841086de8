/*
 * Read-only payload holding one float height for the safe zone, stored as given without any range
 * check.
 */
using UnityEngine;

namespace VRMeeting.Events.SafeZone
{
    public class SetSafeZoneHeightEvent
    {
        public readonly float height;

        public SetSafeZoneHeightEvent(float height)
        {
            this.height = height;
        }
    }
}
