/*
 * Holds the user id whose name card is to be force-shown, fixed at construction.
 */
namespace VRMeeting.Events.NameCard
{
    public class ForceShowNameCardEvent
    {
        public readonly string targetUserId;

        public ForceShowNameCardEvent(string targetUserId)
        {
            this.targetUserId = targetUserId;
        }
    }
}
