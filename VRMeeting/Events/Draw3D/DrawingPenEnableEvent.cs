/*
 * Event carrying one read-only hand, the hand whose drawing pen comes on.
 */
namespace VRMeeting.Events.Draw3D
{
    public class DrawingPenEnableEvent
    {
        public readonly CommonComponent.Hand handId;

        public DrawingPenEnableEvent(CommonComponent.Hand handId)
        {
            this.handId = handId;
        }
    }
}
