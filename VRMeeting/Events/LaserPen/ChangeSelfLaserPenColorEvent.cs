/*
 * Carries a laser pen color index, stored as given without any range check.
 */
namespace VRMeeting.Events.LaserPen
{
    public class ChangeSelfLaserPenColorEvent
    {
        public readonly int colorIndex;

        public ChangeSelfLaserPenColorEvent(int colorIndex)
        {
            this.colorIndex = colorIndex;
        }
    }
}
