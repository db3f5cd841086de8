/*
 * Holds the user id whose forced name card display is to be lifted.
 */
namespace VRMeeting.Events.NameCard
{
    public class UnforceShowNameCardEvent
    {
        public readonly string targetUserId;

        public UnforceShowNameCardEvent(string targetUserId)
        {
            this.targetUserId = targetUserId;
        }
    }
}
