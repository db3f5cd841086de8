/*
 * Event naming one hand and whether its tool opens (open is true) or closes (false); both values
 * are fixed at construction.
 */
using CommonComponent;

namespace VRMeeting.Events.Annotation
{
    // The sticky note tool of one hand is opened or closed.
    public class PDSCreateAnnotationToolEvent
    {
        public readonly Hand hand;
        public readonly bool open;

        public PDSCreateAnnotationToolEvent(Hand hand, bool open)
        {
            this.hand = hand;
            this.open = open;
        }
    }
}
