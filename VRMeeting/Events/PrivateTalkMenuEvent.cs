/*
 * Immutable payload giving a user id and whether a menu for that user should show or hide.
 */
namespace VRMeeting.Events
{
    public class PrivateTalkMenuEvent
    {
        public readonly string userId;
        public readonly bool isShow;

        public PrivateTalkMenuEvent(string userId,
                                    bool isShow)
        {
            this.userId = userId;
            this.isShow = isShow;
        }
    }
}
