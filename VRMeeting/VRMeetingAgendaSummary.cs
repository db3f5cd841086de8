/*
 * Exposes one nested constant that names AgendaRoomStatus.NotStarted as the normal room status for
 * callers to compare against.
 */
using VRMeeting.NoneVR;

namespace VRMeeting
{
    /// <summary>
    /// The meeting agenda's room states as the scene downloads rank them: a booked meeting that has not started is
    /// the normal case; started or expired ones come first.
    /// </summary>
    public static class VRMeetingAgendaSummary
    {
        public static class RoomStatus
        {
            public const AgendaRoomStatus Normal = AgendaRoomStatus.NotStarted;
        }
    }
}
