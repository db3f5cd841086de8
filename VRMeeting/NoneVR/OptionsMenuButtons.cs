/*
 * Members take implicit values 0 through 4 in order, so reordering them changes their numeric
 * values.
 */
namespace VRMeeting.NoneVR
{
    /// <summary>The buttons of the viewer's login options menu, as the menu reports the one clicked.</summary>
    public enum OptionsMenuButtons
    {
        Close,
        AvatarSelect,
        Settings,
        Quit,
        SendLog,
    }
}
