/*
 * Values count up from zero in declaration order, so None (0) is also the default of an unset
 * field of this type.
 */
namespace VRMeeting
{
    // The host's lock/assign commands, one per host control button (room-wide and per user).
    public enum HostControlCommand
    {
        None,
        AssignCoHost,
        LockAll,
        LockUseMic,
        LockTeleport,
        LockShare,
        LockToSeat,
        LockLaser,
        LockTeamNote,
        LockDrawing,
        LockCamera,
        LockEmoji,
    }
}
