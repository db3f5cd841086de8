namespace VRMeeting
{
    /// <summary>
    /// Whether the user allows the app to use the location; Pending until the user answers.
    /// </summary>
    public enum LocationSettingOption
    {
        Pending,
        Allow,
        Never,
    }
}
