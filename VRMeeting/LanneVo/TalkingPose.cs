/*
 * Talking pose sizes S, M and L, with None as zero.
 */
namespace LanneVo
{
    public enum TalkingPose
    {
        None = 0,
        TalkingS = 1,
        TalkingM = 2,
        TalkingL = 3
    }
}
