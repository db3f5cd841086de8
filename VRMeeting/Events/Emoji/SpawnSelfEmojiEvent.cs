/*
 * Immutable payload holding a hand, a start/stop flag and an emoji type, all fixed at
 * construction.
 */
using CommonComponent;
using VRMeeting.Emoji;

namespace VRMeeting.Events.Emoji
{
    /// <summary>
    /// The user's own hand started (spawn) or stopped spawning an emoji.
    /// </summary>
    public class SpawnSelfEmojiEvent
    {
        public readonly Hand handId;
        public readonly bool spawn;
        /// <summary>
        /// Kept even when spawn is false, since nothing in the constructor ties it to the flag.
        /// </summary>
        public readonly EmojiType emojiType;

        public SpawnSelfEmojiEvent(Hand handId, bool spawn, EmojiType emojiType)
        {
            this.handId = handId;
            this.spawn = spawn;
            this.emojiType = emojiType;
        }
    }
}
