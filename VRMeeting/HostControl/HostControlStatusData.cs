/*
 * A plain serializable record of nine room-wide flags with no behavior. Each flag is true while
 * that lock or forced state applies to everyone in the room.
 */
namespace VRMeeting.HostControl
{
    // Room-wide host control locks, kept on the meeting server and shown on the host control buttons.
    [System.Serializable]
    public class HostControlStatusData
    {
        public bool IsRoomMute;
        public bool IsRoomTeleportLock;
        public bool IsRoomShareLock;
        public bool IsRoomForceSeat;
        public bool IsRoomLaserPenLock;
        public bool IsRoomTeamNoteLock;
        public bool IsRoom3dDrawingLock;
        public bool IsRoomSnapshotLock;
        public bool IsRoomEmojiLock;
    }
}
