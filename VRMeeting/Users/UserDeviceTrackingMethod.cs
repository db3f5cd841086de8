namespace VRMeeting.Users
{
    /// <summary>
    /// How a user's controllers are tracked: in 3DoF or in 6DoF. The app's states record it under other names (the
    /// sign-in Tracking3Dof/Tracking6Dof, the making of the self user Simulation/HandController), and the avatar and the
    /// telemetry read it as Track3Dof/Track6Dof: the names are the same values.
    /// </summary>
    public enum UserDeviceTrackingMethod
    {
        Unknown,
        Track3Dof,
        Track6Dof,
        Tracking3Dof = Track3Dof,
        Tracking6Dof = Track6Dof,
        Simulation = Track3Dof,
        HandController = Track6Dof,
    }
}
