/*
 * One flag tells listeners where the cancel came from.
 */
namespace VRMeeting.Events.WebView
{
    /// <summary>
    /// The web preview's search bar was closed without a url (from the bookmark menu or the search bar itself).
    /// </summary>
    public class WwwSearchCancelEvent
    {
        /// <summary>
        /// True for the bookmark menu, false for the search bar; writable.
        /// </summary>
        public bool IsCallFromBookMarkMenu;

        public WwwSearchCancelEvent(bool isCallFromBookMarkMenu)
        {
            IsCallFromBookMarkMenu = isCallFromBookMarkMenu;
        }
    }
}
