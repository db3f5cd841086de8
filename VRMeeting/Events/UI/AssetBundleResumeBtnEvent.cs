namespace VRMeeting.Events.UI
{
    /// <summary>No scene is downloading any more: the meeting buttons can be used again.</summary>
    public class AssetBundleResumeBtnEvent
    {
    }
}
