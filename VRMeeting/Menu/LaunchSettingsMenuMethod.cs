/*
 * Lists the three ways the settings menu can be opened.
 */
namespace VRMeeting.Menu
{
    /// <summary>
    /// How the user came to the settings menu.
    /// </summary>
    public enum LaunchSettingsMenuMethod
    {
        Manually,
        NewFeatureDialog,
        ShortcutScreenshotResolution,
    }
}
