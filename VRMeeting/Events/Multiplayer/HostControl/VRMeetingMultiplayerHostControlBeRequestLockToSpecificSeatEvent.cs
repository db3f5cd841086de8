/*
 * Targets one user and names a table and a seat by int index; the sender id goes to the base event
 * first.
 */
namespace VRMeeting.Events.Multiplayer.HostControl
{
    /// <summary>
    /// Host control: the host's "be request lock to specific seat" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerHostControlBeRequestLockToSpecificSeatEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string SlaveUserId;
        /// <summary>
        /// The indices are stored without range checks, so a negative or too large TableIndex or
        /// SeatIndex reaches listeners unchanged.
        /// </summary>
        public readonly int TableIndex;
        public readonly int SeatIndex;

        public VRMeetingMultiplayerHostControlBeRequestLockToSpecificSeatEvent(string senderPlayerId, string SlaveUserId, int TableIndex, int SeatIndex)
            : base(senderPlayerId)
        {
            this.SlaveUserId = SlaveUserId;
            this.TableIndex = TableIndex;
            this.SeatIndex = SeatIndex;
        }
    }
}
