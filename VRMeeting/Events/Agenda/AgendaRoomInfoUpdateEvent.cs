/*
 * Event carrying the one changed AgendaRoomInfo, set in the constructor and read-only afterwards,
 * for listeners that refresh that meeting.
 */
using VRMeeting.NoneVR;

namespace VRMeeting.Events.Agenda
{
    /// <summary>
    /// A meeting of the list changed (it started or expired).
    /// </summary>
    public class AgendaRoomInfoUpdateEvent
    {
        public readonly AgendaRoomInfo roomInfo;

        public AgendaRoomInfoUpdateEvent(AgendaRoomInfo roomInfo)
        {
            this.roomInfo = roomInfo;
        }
    }
}
