/*
 * Read-only telemetry payload with table shape and size when table sharing starts; owner id is not
 * included.
 */
using UnityEngine;
using VRMeeting.Table;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryStartSharingTableEvent
    {
        public readonly TableShape tableShape;
        public readonly TableSize tableSize;

        public TelemetryStartSharingTableEvent(TableShape tableShape, TableSize tableSize)
        {
            this.tableShape = tableShape;
            this.tableSize = tableSize;
        }
    }
}
