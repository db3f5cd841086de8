/*
 * Event carrying one read-only hand, the hand whose drawing pen goes off.
 */
namespace VRMeeting.Events.Draw3D
{
    public class DrawingPenDisableEvent
    {
        public readonly CommonComponent.Hand handId;

        public DrawingPenDisableEvent(CommonComponent.Hand handId)
        {
            this.handId = handId;
        }
    }
}
