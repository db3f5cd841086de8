/*
 * Holds a remote laser pen toggle: whether it is turned on and which hand holds it.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "trigger laser pen" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerTriggerLaserPenEvent : VRMeetingMultiplayerBaseEvent
    {
        /// <summary>
        /// True when the pen is switched on, false when it is switched off.
        /// </summary>
        public readonly bool open;
        public readonly CommonComponent.Hand handId;

        public VRMeetingMultiplayerTriggerLaserPenEvent(string senderPlayerId, bool open, CommonComponent.Hand handId)
            : base(senderPlayerId)
        {
            this.open = open;
            this.handId = handId;
        }
    }
}
