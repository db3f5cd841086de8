/*
 * Carries only the fileId of the movie to close, with the header coming from the base constructor.
 * This variant has no filename or screen index.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: close the shared movie.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerCloseMovieMessage : VRMeetingMultiplayerBaseMessage
    {
        public string fileId;

        public VRMeetingMultiplayerCloseMovieMessage(string senderPlayerId, int serialNum, string fileId) : base(senderPlayerId, serialNum)
        {
            this.fileId = fileId;
        }
    }
}
