/*
 * Event carrying the new LanneVo lip sync type, fixed at construction, for listeners that follow
 * the local avatar.
 */
namespace VRMeeting.Events.AvatarEvents
{
    /// <summary>The local avatar's lip sync type changed.</summary>
    public class AvatarLipSyncTypeChangeEvent
    {
        public readonly LanneVo.LipSyncType lipSyncType;

        public AvatarLipSyncTypeChangeEvent(LanneVo.LipSyncType lipSyncType)
        {
            this.lipSyncType = lipSyncType;
        }
    }
}
