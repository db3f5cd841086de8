/*
 * Names the setting only; the new value is carried elsewhere. Members get default numbers from
 * zero in order, so inserting one renumbers every member after it.
 */
namespace VRMeeting
{
    /// <summary>
    /// The setting a PDSSettingsChangedEvent is about.
    /// </summary>
    public enum SettingsItemId
    {
        Language,
        VisualQuality,
        WhiteboardSensitivity,
        ScreenshotResolution,
        AllowPermissionRequest,
        AlwaysAskWhenLeaveMeeting,
        AlwaysAskWhenQuittingApp,
        VersionCheck,
        ViewerUiAlwaysOn,
        ViewerPowerSavePeriod,
    }
}
