/*
 * Passes scene keys from the sender to listeners.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>The room scenes (keys) waiting to be downloaded, the meetings of which show a download mask; null when none.</summary>
    public class AssetBundleAgendaProcessEvent
    {
        public readonly string[] scenes;

        public AssetBundleAgendaProcessEvent(string[] scenes)
        {
            // Keeps the caller's array itself, not a copy.
            this.scenes = scenes;
        }
    }
}
