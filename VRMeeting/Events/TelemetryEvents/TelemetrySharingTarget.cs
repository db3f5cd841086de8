/*
 * Two targets; BigScreen comes first, so it is the enum's default value.
 */
namespace VRMeeting.Events.TelemetryEvents
{
    /// <summary>
    /// Where content is shared to, reported with sharing telemetry.
    /// </summary>
    public enum TelemetrySharingTarget
    {
        BigScreen,
        PublicPanel,
    }
}
