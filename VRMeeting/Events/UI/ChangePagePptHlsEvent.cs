/*
 * Carries one page turn to listeners as four readonly values set in the constructor.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The presenter turned the page of the presentation streamed as HLS on a big screen: the page and where the
    /// player seeks to (and how long the page change lasts).
    /// </summary>
    public class ChangePagePptHlsEvent
    {
        /// <summary>
        /// Index of the big screen playing the presentation.
        /// </summary>
        public readonly int screenIndex;
        /// <summary>
        /// Index of the page now shown.
        /// </summary>
        public readonly int pageIndex;
        public readonly float playerSeekPosition;
        /// <summary>
        /// How long the page change lasts, as the sender gives it.
        /// </summary>
        public readonly float currentAndChangePageDuration;

        public ChangePagePptHlsEvent(int screenIndex, int pageIndex, float playerSeekPosition, float currentAndChangePageDuration)
        {
            this.screenIndex = screenIndex;
            this.pageIndex = pageIndex;
            this.playerSeekPosition = playerSeekPosition;
            this.currentAndChangePageDuration = currentAndChangePageDuration;
        }
    }
}
