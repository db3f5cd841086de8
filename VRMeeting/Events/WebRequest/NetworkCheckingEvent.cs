/*
 * Reports a success flag and an optional message, both public mutable fields.
 */
namespace VRMeeting.Events.WebRequest
{
    public class NetworkCheckingEvent
    {
        public string Message;
        public bool IsSuccess = true;

        /// <summary>
        /// Omitting msg leaves Message null, not empty.
        /// </summary>
        public NetworkCheckingEvent(bool IsSuccess, string msg = null)
        {
            this.IsSuccess = IsSuccess;
            this.Message = msg;
        }
    }
}
