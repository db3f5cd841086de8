/*
 * The three stages of an agenda meeting: not started, in progress, expired.
 */
namespace VRMeeting.NoneVR
{
    public enum AgendaRoomStatus
    {
        NotStarted,
        InProgress,
        Expire,
    }
}
