/*
 * Read-only telemetry payload with a TelemetryContentCategory and FileType; its fields match the
 * private event, so only the type records which way the content moved.
 */
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.Telemetry;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryMakeContentPublicEvent
    {
        public readonly TelemetryContentCategory telemetryContentCategory;
        public readonly FileType fileType;

        public TelemetryMakeContentPublicEvent(TelemetryContentCategory telemetryContentCategory, FileType fileType)
        {
            this.telemetryContentCategory = telemetryContentCategory;
            this.fileType = fileType;
        }
    }
}
