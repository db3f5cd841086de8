/*
 * Chooses standing, sitting or automatic detection of the avatar pose, with explicit numbering.
 */
namespace LanneVo
{
    public enum AvatarPoseMode
    {
        AutoDetect = 0,

        Stand = 1,

        Sit = 2
    }
}
