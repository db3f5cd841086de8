namespace LanneVo
{
    /// <summary>SALSA v2 lip sync for VRM avatars (the VRM head mesh carries the same facial blend shapes).</summary>
    public class SalsaLipSyncV2ForVRMController : SalsaLipSyncV2Controller
    {
    }
}
