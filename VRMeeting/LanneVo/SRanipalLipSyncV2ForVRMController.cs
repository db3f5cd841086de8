namespace LanneVo
{
    /// <summary>Lip tracking for VRM avatars.</summary>
    public class SRanipalLipSyncV2ForVRMController : SRanipalLipSyncV2Controller
    {
    }
}
