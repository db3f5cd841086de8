/*
 * Signals that a hand took a scale grab on a new annotation, carrying only which hand.
 */
namespace VRMeeting.Events.PDS
{
    public class PDSNewAnnotationStartGrabScaleEvent
    {
        public readonly CommonComponent.Hand handId;

        public PDSNewAnnotationStartGrabScaleEvent(CommonComponent.Hand handId)
        {
            this.handId = handId;
        }
    }
}
