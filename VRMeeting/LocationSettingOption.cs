/*
 * Pending is the first member, so it is the default value.
 */
namespace VRMeeting
{
    /// <summary>The user's answer to the location permission question (asked while it is Pending).</summary>
    public enum LocationSettingOption
    {
        Pending,
        Allow,
        Never,
    }
}
