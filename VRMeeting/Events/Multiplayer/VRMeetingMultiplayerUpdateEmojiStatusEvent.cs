/*
 * Carries a remote player's emoji state per hand: whether each hand is spawning emojis and which
 * emoji type each hand uses.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "update emoji status" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerUpdateEmojiStatusEvent : VRMeetingMultiplayerBaseEvent
    {
        /// <summary>
        /// Spawning flags for each hand are independent, so both hands can spawn at once.
        /// </summary>
        public readonly bool isRightHandSpawning;
        public readonly bool isLeftHandSpawning;
        /// <summary>
        /// Each hand's type is sent even when that hand is not spawning; only the matching flag
        /// tells whether it is in use.
        /// </summary>
        public readonly VRMeeting.Emoji.EmojiType rightHandEmojiType;
        public readonly VRMeeting.Emoji.EmojiType leftHandEmojiType;

        public VRMeetingMultiplayerUpdateEmojiStatusEvent(string senderPlayerId, bool isRightHandSpawning, bool isLeftHandSpawning, VRMeeting.Emoji.EmojiType rightHandEmojiType, VRMeeting.Emoji.EmojiType leftHandEmojiType)
            : base(senderPlayerId)
        {
            this.isRightHandSpawning = isRightHandSpawning;
            this.isLeftHandSpawning = isLeftHandSpawning;
            this.rightHandEmojiType = rightHandEmojiType;
            this.leftHandEmojiType = leftHandEmojiType;
        }
    }
}
