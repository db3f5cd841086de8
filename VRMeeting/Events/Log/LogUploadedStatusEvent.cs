/*
 * Reports how a log upload ended: its number plus an error code from the LogManager type, both
 * fixed at construction.
 */
namespace VRMeeting.Events.Log
{
    public class LogUploadedStatusEvent
    {
        public readonly int ticketNumber;
        public readonly CommonComponent.LogManager.LogManager.UploadLogErrorCode errorCode;

        public LogUploadedStatusEvent(int ticketNumber, CommonComponent.LogManager.LogManager.UploadLogErrorCode errorCode)
        {
            this.ticketNumber = ticketNumber;
            this.errorCode = errorCode;
        }
    }
}
