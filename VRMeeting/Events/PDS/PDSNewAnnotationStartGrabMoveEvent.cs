/*
 * Signals that a hand took a move grab on a new annotation, carrying only which hand.
 */
namespace VRMeeting.Events.PDS
{
    public class PDSNewAnnotationStartGrabMoveEvent
    {
        public readonly CommonComponent.Hand handId;

        public PDSNewAnnotationStartGrabMoveEvent(CommonComponent.Hand handId)
        {
            this.handId = handId;
        }
    }
}
