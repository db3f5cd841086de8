namespace LanneVo
{
    /// <summary>Look-at eye tracking for VRM avatars.</summary>
    public class LookAtIKEyeTrackingForVRMController : LookAtIKEyeTrackingController
    {
    }
}
