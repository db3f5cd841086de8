/*
 * Names the hand whose local laser pen is disabled, fixed at construction.
 */
namespace VRMeeting.Events.LaserPen
{
    public class DisableSelfLaserPenEvent
    {
        public readonly CommonComponent.Hand handId;

        public DisableSelfLaserPenEvent(CommonComponent.Hand handId)
        {
            this.handId = handId;
        }
    }
}
