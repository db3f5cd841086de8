/*
 * Carries the url string as given, in a writable field.
 */
namespace VRMeeting.Events.WebView
{
    /// <summary>
    /// The web preview's search bar asks to open a url.
    /// </summary>
    public class WwwSearchUrlEvent
    {
        /// <summary>
        /// Not checked or normalized here.
        /// </summary>
        public string Url;

        public WwwSearchUrlEvent(string url)
        {
            Url = url;
        }
    }
}
