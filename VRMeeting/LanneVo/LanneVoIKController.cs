namespace LanneVo
{
    /// <summary>The SDK's own IK: the same head-driven solve as VR IK, without elbow estimation.</summary>
    public class LanneVoIKController : VRIKController
    {
    }
}
