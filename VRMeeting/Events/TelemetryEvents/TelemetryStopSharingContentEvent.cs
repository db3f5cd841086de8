/*
 * Read-only telemetry payload recording content category, file type and sharing target when
 * sharing stops; the start event has the same three fields, so pairs can be matched by them.
 */
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.Telemetry;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryStopSharingContentEvent
    {
        public readonly TelemetryContentCategory contentCategory;
        public readonly FileType fileType;
        public readonly TelemetrySharingTarget sharingTarget;

        public TelemetryStopSharingContentEvent(TelemetryContentCategory contentCategory, FileType fileType, TelemetrySharingTarget sharingTarget)
        {
            this.contentCategory = contentCategory;
            this.fileType = fileType;
            this.sharingTarget = sharingTarget;
        }
    }
}
