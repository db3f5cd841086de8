using VRMeeting.Menu;

namespace VRMeeting.NewLobby
{
    // The view of the dresses menu (the outfit and the feet menus side by side, each with its own view).
    public class NewLobbyDressesSelectionMenuView : MenuView
    {
    }
}
