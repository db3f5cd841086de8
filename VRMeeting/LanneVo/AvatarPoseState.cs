/*
 * Values are explicit, with Unknown at -1 and Size at 5 in the middle; the last three names are
 * aliases equal to 3, 4 and 1.
 */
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
        Editing = 6,
        Unknown = -1,
        Upright = 7,
        TPose = 8,
        Walk = 9,
        Seated = 10,
        FootCrossed = 11,
        // Names the VR meeting app uses.
        SittingWithHands = SitState,
        SittingWithoutHands = SitIdleState,
        StandPose = StandIdleState,
    }
}
