/*
 * Fieldless message whose type alone signals turning on safe-zone visualization.
 */
using UnityEngine;

namespace VRMeeting.Events.SafeZone
{
    public class EnableSafeZoneVisualizationEvent
    {
        public EnableSafeZoneVisualizationEvent() { }
    }
}
