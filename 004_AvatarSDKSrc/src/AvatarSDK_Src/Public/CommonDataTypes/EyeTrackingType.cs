namespace LanneVo
{
    public enum EyeTrackingType
    {
        LookAtIK = 0,
        SRanipal = 1,
        LookAtIKForVRM = 2,
        SRanipalForVRM = 3,
        None = 4,
    }
}
