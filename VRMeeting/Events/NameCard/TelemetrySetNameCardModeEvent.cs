/*
 * Holds the chosen NameCardController visibility mode for telemetry, in a readonly field.
 */
using VRMeeting.Menu;

namespace VRMeeting.Events.NameCard
{
    public class TelemetrySetNameCardModeEvent
    {
        public readonly NameCardController.VisibilityMode mode;

        public TelemetrySetNameCardModeEvent(NameCardController.VisibilityMode mode)
        {
            this.mode = mode;
        }
    }
}
