/*
 * Holds an extra restart reason flag.
 */
namespace CommonComponent
{
    /// <summary>
    /// Other reasons to restart the app, as bits of the restart requester flags (after the settings' own).
    /// </summary>
    public static class LogReason
    {
        /// <summary>
        /// Equals 4, a single bit, so it can be combined with other flags by OR and tested with a
        /// mask.
        /// </summary>
        public const int Reset = 1 << 2;
    }
}
