/*
 * Carries the three strings needed to join the chosen room, all readonly and set in the
 * constructor.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The user confirmed joining a meeting of the lobby (a meeting of the list or an office): the room, its host code and its token.
    /// </summary>
    public class RecurrentMeetingClickedConfirmEvent
    {
        public readonly string roomId;
        public readonly string hostCode;
        /// <summary>
        /// Passed on as given; the event does not check any of the three values.
        /// </summary>
        public readonly string token;

        public RecurrentMeetingClickedConfirmEvent(string roomId, string hostCode, string token)
        {
            this.roomId = roomId;
            this.hostCode = hostCode;
            this.token = token;
        }
    }
}
