/*
 * Read-only telemetry payload holding the current page as a VRMeetingTelemetryDefinition.Funnel
 * enum value.
 */
using UnityEngine;
using VRMeeting.Telemetry;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryFunnelPageEvent
    {
        public readonly VRMeetingTelemetryDefinition.Funnel currentPage;

        public TelemetryFunnelPageEvent(VRMeetingTelemetryDefinition.Funnel currentPage)
        {
            this.currentPage = currentPage;
        }
    }
}
