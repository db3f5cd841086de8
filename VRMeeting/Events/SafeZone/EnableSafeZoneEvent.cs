/*
 * Fieldless message whose type alone signals enabling the safe zone.
 */
using UnityEngine;

namespace VRMeeting.Events.SafeZone
{
    public class EnableSafeZoneEvent
    {
        public EnableSafeZoneEvent() { }
    }
}
