/*
 * Names only the big screen, by index, whose HLS presentation stopped being shared.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The presentation streamed as HLS on a big screen is no longer shared.
    /// </summary>
    public class UnsharePptHlsEvent
    {
        public readonly int screenIndex;

        public UnsharePptHlsEvent(int screenIndex)
        {
            this.screenIndex = screenIndex;
        }
    }
}
