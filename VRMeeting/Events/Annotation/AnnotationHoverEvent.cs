/*
 * Event with three read-only values fixed at construction: the hand, enter (true on entry, false
 * on exit) and the note's published flag.
 */
using CommonComponent;

namespace VRMeeting.Events.Annotation
{
    /// <summary>
    /// A hand's pointer entered or left a note / annotation (published ones cannot be written on).
    /// </summary>
    public class AnnotationHoverEvent
    {
        public readonly Hand hand;
        public readonly bool enter;
        public readonly bool isPublished;

        public AnnotationHoverEvent(Hand inHand, bool inEnter, bool inIsPublished)
        {
            hand = inHand;
            enter = inEnter;
            isPublished = inIsPublished;
        }
    }
}
