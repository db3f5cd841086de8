namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The quick start guide menu was spawned.
    /// </summary>
    public class TelemetryQuickStartGuideMenuSpawnEvent
    {
    }
}
