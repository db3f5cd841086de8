/*
 * Field-less marker message created with an empty constructor and carrying no values.
 */
namespace VRMeeting.Events.WebRequest
{
    public class WebRequestMultipleDeviceLoginErrorEvent
    {
        public WebRequestMultipleDeviceLoginErrorEvent()
        {
        }
    }
}
