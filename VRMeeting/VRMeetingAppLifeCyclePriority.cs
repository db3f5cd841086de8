/*
 * Members take the values 0 upward in declared order, and the sorted dictionaries order by these
 * values, so TelemetryManager runs first and MultiplayerManager last.
 */
namespace VRMeeting
{
    /// <summary>The order in which VRMeetingAppLifeCycleManager calls the pause and quit callbacks (first first).</summary>
    public enum VRMeetingAppLifeCyclePriority
    {
        TelemetryManager,
        UserLoginManager,
        HostControlMenuController,
        HostControlDevice,
        UserRoleDevice,
        AvatarRecalibration,
        GenieModelMenuController,
        Draw3D,
        Whiteboard,
        NoteDevice,
        PDSContentWindows,
        MultiplayerManager,
    }
}
