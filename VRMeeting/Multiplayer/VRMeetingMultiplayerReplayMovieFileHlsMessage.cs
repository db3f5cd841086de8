/*
 * Serializable message with no payload of its own; receivers get only the sender id and serial
 * number kept by the base message.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: replay the HLS movie.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerReplayMovieFileHlsMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerReplayMovieFileHlsMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
