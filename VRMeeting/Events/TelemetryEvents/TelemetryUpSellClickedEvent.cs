/*
 * Read-only telemetry payload recording an up-sell action string; two const strings give the
 * expected choices, though any string is accepted.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryUpSellClickedEvent
    {
        public const string upSellActionLearnMore = "Learn more";
        public const string upSellActionNotRightNow = "Not right now";

        public readonly string upSellAction;
        public TelemetryUpSellClickedEvent(string upSellAction)
        {
            this.upSellAction = upSellAction;
        }
    }
}
