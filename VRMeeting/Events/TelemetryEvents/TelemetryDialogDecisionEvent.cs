/*
 * Read-only telemetry payload pairing a dialog id string with a bool for whether the true option
 * was selected.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryDialogDecisionEvent
    {
        public readonly string dialogId;
        public readonly bool isSelectOptionTrue;
        public TelemetryDialogDecisionEvent(string dialogId, bool isSelectOptionTrue)
        {
            this.dialogId = dialogId;
            this.isSelectOptionTrue = isSelectOptionTrue;
        }
    }
}
