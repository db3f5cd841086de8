/*
 * Event carrying the new LanneVo eye tracking type, set in the constructor and read-only
 * afterwards, for listeners that follow the local avatar.
 */
namespace VRMeeting.Events.AvatarEvents
{
    /// <summary>The local avatar's eye tracking type changed.</summary>
    public class AvatarEyeTrackingTypeChangeEvent
    {
        public readonly LanneVo.EyeTrackingType eyeTrackingType;

        public AvatarEyeTrackingTypeChangeEvent(LanneVo.EyeTrackingType eyeTrackingType)
        {
            this.eyeTrackingType = eyeTrackingType;
        }
    }
}
