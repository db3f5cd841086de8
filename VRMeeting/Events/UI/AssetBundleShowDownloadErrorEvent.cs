/*
 * One event both opens and closes the download error menu, chosen by enablePanel.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>Shows (with the localization key of the error) or hides the download error menu.</summary>
    public class AssetBundleShowDownloadErrorEvent
    {
        public readonly bool enablePanel;
        /// <summary>
        /// Localization key for the error text; it matters when enablePanel is true.
        /// </summary>
        public readonly string contentKey;

        public AssetBundleShowDownloadErrorEvent(bool enablePanel, string contentKey)
        {
            this.enablePanel = enablePanel;
            this.contentKey = contentKey;
        }
    }
}
