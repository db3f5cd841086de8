/*
 * Asks to show or hide the annotation tool on one hand: which hand and whether to show it.
 */
namespace VRMeeting.Events.PDS
{
    public class PDSShowAnnotationToolEvent
    {
        public readonly CommonComponent.Hand hand;
        public readonly bool show;

        public PDSShowAnnotationToolEvent(CommonComponent.Hand hand, bool show)
        {
            this.hand = hand;
            this.show = show;
        }
    }
}
