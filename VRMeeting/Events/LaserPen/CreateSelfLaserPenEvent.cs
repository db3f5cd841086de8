/*
 * Asks for the local laser pen on one hand; if the argument is left out, the right hand is used.
 */
namespace VRMeeting.Events.LaserPen
{
    public class CreateSelfLaserPenEvent
    {
        public readonly CommonComponent.Hand targetHand;

        public CreateSelfLaserPenEvent(CommonComponent.Hand targetHand = CommonComponent.Hand.RIGHT)
        {
            this.targetHand = targetHand;
        }
    }
}
