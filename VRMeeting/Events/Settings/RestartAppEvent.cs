/*
 * Carries a restart decision together with the flags of the settings that asked for it.
 */
namespace VRMeeting.Events.Settings
{
    public partial class RestartAppEvent
    {
        /// <summary>
        /// A bit mask built from RestartAppReason constants, one or more bits set.
        /// </summary>
        public readonly int requester;
        public readonly bool restart;

        public RestartAppEvent(int requester, bool restart)
        {
            this.requester = requester;
            this.restart = restart;
        }
    }
}
