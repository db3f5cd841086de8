/*
 * Names the hand whose local laser pen is enabled, fixed at construction.
 */
namespace VRMeeting.Events.LaserPen
{
    public class EnableSelfLaserPenEvent
    {
        public readonly CommonComponent.Hand handId;

        public EnableSelfLaserPenEvent(CommonComponent.Hand handId)
        {
            this.handId = handId;
        }
    }
}
