/*
 * Standing and sitting poses, each in a default and an idle form.
 */
namespace LanneVo
{
    public enum PoseType
    {
        StandDefault = 0,
        StandIdle = 1,
        SitDefault = 2,
        SitIdle = 3
    }
}
