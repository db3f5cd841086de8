/*
 * Defines the restart reasons as bit flags, one bit per setting, so several can be combined into
 * one int.
 */
namespace VRMeeting.Events.Settings
{
    public partial class RestartAppEvent
    {
        /// <summary>
        /// Settings whose change needs the app restarted; each is one bit of the requester flags.
        /// </summary>
        public static class RestartAppReason
        {
            public const int ChangeVisualQuality = 1 << 0;
            /// <summary>
            /// Flags are combined with bitwise or: visual quality 1 plus facial tracking 2 gives 3,
            /// and testing 3 &amp; 2 is non zero.
            /// </summary>
            public const int ChangeFacialTracking = 1 << 1;
        }
    }
}
