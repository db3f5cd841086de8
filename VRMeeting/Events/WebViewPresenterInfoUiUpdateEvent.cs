/*
 * Same id-and-name pair as the presenter info message, in its own type.
 */
namespace VRMeeting.Events
{
    public class WebViewPresenterInfoUiUpdateEvent
    {
        public readonly string id;
        public readonly string name;

        public WebViewPresenterInfoUiUpdateEvent(string id, string name)
        {
            this.id = id;
            this.name = name;
        }
    }
}
