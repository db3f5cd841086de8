/*
 * Shaped like the plain log upload event, with a number and a room id, but a separate type for
 * telemetry logs.
 */
namespace VRMeeting.Events.Log
{
    public class TelemetryLogUploadedEvent
    {
        public readonly int ticketNumber;
        public readonly string roomId;

        public TelemetryLogUploadedEvent(int ticketNumber, string roomId)
        {
            this.ticketNumber = ticketNumber;
            this.roomId = roomId;
        }
    }
}
