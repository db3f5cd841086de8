namespace VRMeeting.Events.UI
{
    // The presentation on screen screenIndex changed page: the page (from 1), where the player seeks to in the
    // slides' stream and how long the change takes.
    public class ChangePagePptHlsEvent
    {
        public readonly int screenIndex;
        public readonly int pageIndex;
        public readonly float playerSeekPosition;
        public readonly float currentAndChangePageDuration;

        public ChangePagePptHlsEvent(int inScreenIndex, int inPageIndex, float inPlayerSeekPosition, float inCurrentAndChangePageDuration)
        {
            screenIndex = inScreenIndex;
            pageIndex = inPageIndex;
            playerSeekPosition = inPlayerSeekPosition;
            currentAndChangePageDuration = inCurrentAndChangePageDuration;
        }
    }
}
