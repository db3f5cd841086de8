/*
 * Holds no data; the type alone asks for the local laser pen to be destroyed.
 */
namespace VRMeeting.Events.LaserPen
{
    public class DestroySelfLaserPenEvent
    {
        public DestroySelfLaserPenEvent()
        {
        }
    }
}
