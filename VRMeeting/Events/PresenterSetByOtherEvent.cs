/*
 * Carries one read-only id string, fixed at construction and never changed after.
 */
namespace VRMeeting.Events
{
    public class PresenterSetByOtherEvent
    {
        public readonly string id;

        public PresenterSetByOtherEvent(string id)
        {
            this.id = id;
        }
    }
}
