namespace LanneVo
{
    public enum AvatarPoseState
    {
        FreeState = 0,
        StandIdleState = 1,
        LeftHandFreezeState = 2,
        SitState = 3,
        SitIdleState = 4,
        Size = 5,
        Editing = 6
    }
}
