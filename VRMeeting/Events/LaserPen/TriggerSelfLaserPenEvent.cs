/*
 * Holds an open flag and a hand for the local laser pen, both fixed at construction.
 */
namespace VRMeeting.Events.LaserPen
{
    public class TriggerSelfLaserPenEvent
    {
        public readonly bool open;
        public readonly CommonComponent.Hand handId;

        public TriggerSelfLaserPenEvent(bool open, CommonComponent.Hand handId)
        {
            this.open = open;
            this.handId = handId;
        }
    }
}
