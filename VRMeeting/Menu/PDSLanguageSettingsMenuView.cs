namespace VRMeeting.Menu
{
    /// <summary>
    /// View of the language settings page: the language texts, the selected language button and the keyboard language
    /// check boxes, as the NORVATEC language settings view shows them.
    /// </summary>
    public class PDSLanguageSettingsMenuView : NORVATECLanguageSettingsMenuView
    {
    }
}
