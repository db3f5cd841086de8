/*
 * Carries another player's user id and a flag that is true on going away and false on coming back.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player went away from (BRB) or came back to the meeting.
    /// </summary>
    public class OnOtherPlayerBRBModeChangedEvent
    {
        public readonly string userId;
        public readonly bool isBRBMode;

        public OnOtherPlayerBRBModeChangedEvent(string userId, bool isBRBMode)
        {
            this.userId = userId;
            this.isBRBMode = isBRBMode;
        }
    }
}
