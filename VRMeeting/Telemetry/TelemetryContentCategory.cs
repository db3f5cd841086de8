/*
 * Categories of shared content for telemetry; File, the first, is the default value.
 */
namespace VRMeeting.Telemetry
{
    /// <summary>
    /// Kind of content shared, reported with sharing telemetry.
    /// </summary>
    public enum TelemetryContentCategory
    {
        File,
        VirtualDesktop,
        WebVideo,
        WebNonVideo,
        Whiteboard,
    }
}
