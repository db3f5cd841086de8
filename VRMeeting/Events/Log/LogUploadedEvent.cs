/*
 * Reports a finished log upload by its number and room id, both readonly once constructed.
 */
namespace VRMeeting.Events.Log
{
    public class LogUploadedEvent
    {
        public readonly int ticketNumber;
        public readonly string roomId;

        public LogUploadedEvent(int ticketNumber, string roomId)
        {
            this.ticketNumber = ticketNumber;
            this.roomId = roomId;
        }
    }
}
