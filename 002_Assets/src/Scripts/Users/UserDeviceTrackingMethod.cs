namespace VRMeeting.Users
{
    /// <summary>
    /// How a user's controllers are tracked.
    /// </summary>
    public enum UserDeviceTrackingMethod
    {
        Unknown,
        Track3Dof,
        Track6Dof,
        Tracking3Dof,
        Tracking6Dof,
        HandController,
        Simulation
    }
}
