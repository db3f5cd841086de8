/*
 * Both fields are readonly and set only by the constructor, so every listener sees the hand and
 * flag the event was built with.
 */
using CommonComponent;

namespace VRMeeting.Events.Emoji
{
    // The emoji tool of one hand is switched on or off.
    public class EnableSelfEmojiEvent
    {
        public readonly Hand handId;
        public readonly bool enable;

        public EnableSelfEmojiEvent(Hand handId, bool enable)
        {
            this.handId = handId;
            this.enable = enable;
        }
    }
}
