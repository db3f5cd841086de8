/*
 * Carries one read-only isPassword flag that the constructor always requires.
 */
namespace VRMeeting.Events.WebView
{
    public class WebViewKeyboardShowEvent
    {
        public readonly bool isPassword;

        public WebViewKeyboardShowEvent(bool isPassword)
        {
            this.isPassword = isPassword;
        }
    }
}
