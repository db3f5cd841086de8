/*
 * Holds no data at all; the constructor body is empty.
 */
namespace VRMeeting.Events.WebView
{
    public class ClearWebViewPresenterStateEvent
    {
        public ClearWebViewPresenterStateEvent()
        {
        }
    }
}
