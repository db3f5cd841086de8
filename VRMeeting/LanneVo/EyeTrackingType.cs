/*
 * The alias names share the base values, so comparing an alias with its base name is always equal.
 */
namespace LanneVo
{
    public enum EyeTrackingType
    {
        LookAtIK = 0,
        SRanipal = 1,
        LookAtIKForVRM = 2,
        SRanipalForVRM = 3,
        None = 4,
        // Names the VR meeting app uses.
        NoEyeTracking = None,
        DefaultEyeTracking = LookAtIK,
        Full = SRanipal,
        EyeOnly = SRanipalForVRM,
        EyeGazeDirection = SRanipal,
        EyeWeightings = SRanipalForVRM,
    }
}
