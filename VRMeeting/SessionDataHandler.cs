/*
 * Holds the current room session for other code to read. Each setter replaces a whole reference,
 * and nothing is merged. CreateMeetingRoomData builds the meeting room record from its parts
 * instead of taking a finished record. ClearSessionData drops all three, so readers must expect
 * null before a room is joined and after it is left.
 */
namespace VRMeeting
{
    /// <summary>
    /// The current session: the file room (content room) and the meeting room joined, and the room's public note.
    /// </summary>
    public class SessionDataHandler
    {
        public FileRoomData CurrentFileRoomData { get; private set; }

        public MeetingRoomData CurrentMeetingRoomData { get; private set; }

        public UsersPublicNoteData CurrentPublicNoteData { get; private set; }

        public void SetFileRoomData(FileRoomData fileRoomData)
        {
            CurrentFileRoomData = fileRoomData;
        }

        public void CreateMeetingRoomData(string roomId, string password, Multiplayer.MultiplayerServer currentMultiplayerServer)
        {
            CurrentMeetingRoomData = new MeetingRoomData(roomId, password, currentMultiplayerServer);
        }

        public void SetPublicNoteData(UsersPublicNoteData publicNoteData)
        {
            CurrentPublicNoteData = publicNoteData;
        }

        /// <summary>
        /// Resets all three together, so no part of the last room outlives the session.
        /// </summary>
        public void ClearSessionData()
        {
            CurrentFileRoomData = null;
            CurrentMeetingRoomData = null;
            CurrentPublicNoteData = null;
        }
    }
}
