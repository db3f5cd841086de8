/*
 * Pairs a scene key with that scene's download fraction in one message.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>How far the download of a room scene (its key) is (0 to 1).</summary>
    public class AssetBundleAgendaProgressEvent
    {
        public readonly string sceneKey;
        /// <summary>
        /// Not clamped here; the sender keeps it within 0 to 1.
        /// </summary>
        public readonly float progress;

        public AssetBundleAgendaProgressEvent(string sceneKey, float progress)
        {
            this.sceneKey = sceneKey;
            this.progress = progress;
        }
    }
}
