/*
 * One flag: true hides the laser pointer in 360 mode, false shows it.
 */
namespace VRMeeting.Events.Video360
{
    public class HideLaserPointerIn360ModeEvent
    {
        public readonly bool isHide;

        public HideLaserPointerIn360ModeEvent(bool isHide)
        {
            this.isHide = isHide;
        }
    }
}
