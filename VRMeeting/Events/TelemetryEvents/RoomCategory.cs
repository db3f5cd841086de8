/*
 * Lists room categories for telemetry; only Unknown is defined.
 */
namespace VRMeeting.Events.TelemetryEvents
{
    /// <summary>
    /// Category of the meeting room, reported with room telemetry.
    /// </summary>
    public enum RoomCategory
    {
        /// <summary>
        /// As the first member it has value 0, so an unset RoomCategory field reads as Unknown.
        /// </summary>
        Unknown,
    }
}
