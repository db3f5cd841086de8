/*
 * Immutable payload naming a user id, a Hand and whether to show or hide; all three are readonly
 * and fixed at construction.
 */
using CommonComponent;

namespace VRMeeting.Events
{
    public class InteractionMenuEvent
    {
        public readonly string userId;
        public readonly Hand hand;
        public readonly bool isShow;

        public InteractionMenuEvent(string userId,
                                    Hand hand,
                                    bool isShow)
        {
            this.userId = userId;
            this.hand = hand;
            this.isShow = isShow;
        }
    }
}
