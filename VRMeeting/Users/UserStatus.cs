namespace VRMeeting.Users
{
    /// <summary>
    /// Availability of a user.
    /// </summary>
    public enum UserStatus
    {
        Available,
        Busy,
        Meeting
    }
}
