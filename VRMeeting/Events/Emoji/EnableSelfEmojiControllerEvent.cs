/*
 * Immutable event payload naming a hand and whether its emoji controller is to be switched on
 * (true) or off (false).
 */
namespace VRMeeting.Events.Emoji
{
    public class EnableSelfEmojiControllerEvent
    {
        public readonly CommonComponent.Hand handId;
        public readonly bool enable;

        public EnableSelfEmojiControllerEvent(CommonComponent.Hand handId, bool enable)
        {
            this.handId = handId;
            this.enable = enable;
        }
    }
}
