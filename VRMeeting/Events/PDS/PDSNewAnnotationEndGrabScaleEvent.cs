/*
 * Signals that a hand released its scale grab on a new annotation, carrying only which hand.
 */
namespace VRMeeting.Events.PDS
{
    public class PDSNewAnnotationEndGrabScaleEvent
    {
        public readonly CommonComponent.Hand handId;

        public PDSNewAnnotationEndGrabScaleEvent(CommonComponent.Hand handId)
        {
            this.handId = handId;
        }
    }
}
