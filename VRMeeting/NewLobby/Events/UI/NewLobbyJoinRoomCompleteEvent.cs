/*
 * isSuccess is a public field that stays false unless the sender sets it.
 */
namespace VRMeeting.NewLobby.Events.UI
{
    // The lobby's join of a room ended: whether the user got in (the lobby's entries then hide).
    public class NewLobbyJoinRoomCompleteEvent
    {
        public bool isSuccess;
    }
}
