/*
 * Fieldless telemetry message; unlike the start event, it records no shape or size.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryStopSharingTableEvent
    {
        public TelemetryStopSharingTableEvent()
        {
        }
    }
}
