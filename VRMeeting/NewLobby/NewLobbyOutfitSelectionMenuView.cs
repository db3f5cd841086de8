namespace VRMeeting.NewLobby
{
    /// <summary>
    /// The view of the outfits selection menu: the shoes menu's grid of icons in a scroll view whose content is as tall
    /// as the rows of the icons shown.
    /// </summary>
    public class NewLobbyOutfitSelectionMenuView : NewLobbyFeetSelectionMenuView
    {
    }
}
