/*
 * Declares five states numbered 0 to 4, so Online is stored as "2".
 */
namespace VRMeeting.UserRole
{
    /// <summary>
    /// Presence of a personal office owner, kept in the office channel's OwnerStatus attribute as its number.
    /// </summary>
    public enum OwnerStatus
    {
        Unknown,
        Offline,
        Online,
        Busy,
        DoNotDisturb,
    }
}
