/*
 * Reports one progress value for the common resources download.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>How far the common resources' download is (0 to 1).</summary>
    public class AssetBundleResDownloadProgressEvent
    {
        public readonly float progress;

        public AssetBundleResDownloadProgressEvent(float progress)
        {
            // Stored as given, not clamped here.
            this.progress = progress;
        }
    }
}
