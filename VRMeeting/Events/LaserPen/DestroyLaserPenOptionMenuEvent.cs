/*
 * Names the hand whose laser pen option menu is to be destroyed, fixed at construction.
 */
namespace VRMeeting.Events.LaserPen
{
    public class DestroyLaserPenOptionMenuEvent
    {
        public readonly CommonComponent.Hand menuSelectedHand;

        public DestroyLaserPenOptionMenuEvent(CommonComponent.Hand menuSelectedHand)
        {
            this.menuSelectedHand = menuSelectedHand;
        }
    }
}
