namespace VRMeeting.Events.UI
{
    /// <summary>The user gave up downloading the scene resources (the download error menu's cancel).</summary>
    public class AssetBundleCancelDownloadEvent
    {
    }
}
