namespace VRMeeting.Events.UI
{
    /// <summary>The user asked to download the scene resources again (the download error menu's retry).</summary>
    public class AssetBundleConfirmDownloadEvent
    {
    }
}
