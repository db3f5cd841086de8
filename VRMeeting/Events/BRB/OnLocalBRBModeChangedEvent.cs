/*
 * Event carrying one read-only flag, true on entering the mode and false on leaving it.
 */
namespace VRMeeting.Events.BRB
{
    /// <summary>The local user entered or left the be-right-back mode.</summary>
    public class OnLocalBRBModeChangedEvent
    {
        public readonly bool isBRBMode;

        public OnLocalBRBModeChangedEvent(bool isBRBMode)
        {
            this.isBRBMode = isBRBMode;
        }
    }
}
