/*
 * Read-only telemetry payload carrying a single RoomCategory value set by its constructor.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryRoomCategoryEvent
    {
        public readonly RoomCategory roomCategory;

        public TelemetryRoomCategoryEvent(RoomCategory roomCategory)
        {
            this.roomCategory = roomCategory;
        }
    }
}
