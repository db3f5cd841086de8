/*
 * Signals that a hand released its move grab on a new annotation, carrying only which hand.
 */
namespace VRMeeting.Events.PDS
{
    public class PDSNewAnnotationEndGrabMoveEvent
    {
        public readonly CommonComponent.Hand handId;

        public PDSNewAnnotationEndGrabMoveEvent(CommonComponent.Hand handId)
        {
            this.handId = handId;
        }
    }
}
