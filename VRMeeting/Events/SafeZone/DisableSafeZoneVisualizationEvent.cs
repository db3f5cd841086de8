/*
 * Fieldless message whose type alone signals turning off the safe-zone visualization.
 */
using UnityEngine;

namespace VRMeeting.Events.SafeZone
{
    public class DisableSafeZoneVisualizationEvent
    {
        public DisableSafeZoneVisualizationEvent() { }
    }
}
