/*
 * One flag message that toggles the common resources download panel.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>Shows or hides the panel of the common resources' download.</summary>
    public class AssetBundleShowResDownloadEvent
    {
        /// <summary>
        /// True shows the panel, false hides it.
        /// </summary>
        public readonly bool enablePanel;

        public AssetBundleShowResDownloadEvent(bool enablePanel)
        {
            this.enablePanel = enablePanel;
        }
    }
}
