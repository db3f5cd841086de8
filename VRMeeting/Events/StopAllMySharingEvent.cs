/*
 * Carries one read-only immediately flag that is false when the constructor argument is omitted.
 */
namespace VRMeeting.Events
{
    public class StopAllMySharingEvent
    {
        public readonly bool immediately;

        public StopAllMySharingEvent(bool immediately = false)
        {
            this.immediately = immediately;
        }
    }
}
