namespace LanneVo
{
    /// <summary>Kept by the pose modifier for arm pose checks; it has no settings of its own.</summary>
    public class ArmPoseAbnormalDetector
    {
    }
}
