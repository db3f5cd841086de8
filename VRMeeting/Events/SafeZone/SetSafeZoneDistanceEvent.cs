/*
 * Read-only payload holding one float distance for the safe zone, stored as given without any
 * range check.
 */
using UnityEngine;

namespace VRMeeting.Events.SafeZone
{
    public class SetSafeZoneDistanceEvent
    {
        public readonly float distance;

        public SetSafeZoneDistanceEvent(float distance)
        {
            this.distance = distance;
        }
    }
}
