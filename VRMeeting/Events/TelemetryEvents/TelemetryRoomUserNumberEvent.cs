/*
 * Read-only telemetry payload pairing a room id string with the current number of users as an int.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryRoomUserNumberEvent 
    {
        public readonly string roomId;
        public readonly int currentUserNumber;

        public TelemetryRoomUserNumberEvent(string roomId, int currentUserNumber)
        {
            this.roomId = roomId;
            this.currentUserNumber = currentUserNumber;
        }
    }
}
