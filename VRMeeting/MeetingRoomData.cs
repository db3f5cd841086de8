/*
 * Holds the room a user joins. The id and server are fixed at construction, while the entry code
 * and the host flag can be changed afterwards by any code holding the object.
 */
using VRMeeting.Multiplayer;

namespace VRMeeting
{
    /// <summary>The meeting room the user joins: its id, the code given to enter it and the server it is on.</summary>
    public class MeetingRoomData
    {
        public MeetingRoomData(string roomId, string authenticationCode, MultiplayerServer currentMultiplayerServer)
        {
            RoomId = roomId;
            AuthenticationCode = authenticationCode;
            CurrentMultiplayerServer = currentMultiplayerServer;
        }

        public string RoomId { get; private set; }

        /// <summary>
        /// Unlike RoomId and the server, this has a public setter, so the code can be replaced
        /// after construction.
        /// </summary>
        public string AuthenticationCode { get; set; }

        public MultiplayerServer CurrentMultiplayerServer { get; private set; }

        /// <summary>True when the user entered with the room's host code.</summary>
        public bool IsHost { get; set; }
    }
}
