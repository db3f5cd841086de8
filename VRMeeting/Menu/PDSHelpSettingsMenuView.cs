namespace VRMeeting.Menu
{
    /// <summary>
    /// View of the help and feedback settings page, as the NORVATEC help settings view shows it.
    /// </summary>
    public class PDSHelpSettingsMenuView : NORVATECHelpSettingsMenuView
    {
    }
}
