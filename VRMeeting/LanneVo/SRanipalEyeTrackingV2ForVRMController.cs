namespace LanneVo
{
    /// <summary>Eye tracking for VRM avatars.</summary>
    public class SRanipalEyeTrackingV2ForVRMController : SRanipalEyeTrackingV2Controller
    {
    }
}
