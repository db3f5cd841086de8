/*
 * Names four places. BaseKeyBoardSpawner stores one of them and passes it to the keyboard manager
 * when it opens the keyboard.
 */
namespace VRMeeting.Menu
{
    /// <summary>
    /// Where the virtual keyboard is opened (decides which of its buttons are offered).
    /// </summary>
    public enum CurrentKeyboardPlace
    {
        Lobby,
        CreateMeetingDescription,
        Room,
        VirtualDesktop,
    }
}
