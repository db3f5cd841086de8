/*
 * One flag chooses enable or disable; the true initializer is always overwritten by the
 * constructor.
 */
namespace VRMeeting.Events.WebView
{
    public class EnableDisableWebViewBigScreenObjEvent
    {
        public readonly bool isEnabled = true;

        public EnableDisableWebViewBigScreenObjEvent(bool isEnabled)
        {
            this.isEnabled = isEnabled;
        }
    }
}
