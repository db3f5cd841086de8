/*
 * Five single-field payloads, one for each monitor step: open start, open complete, close start,
 * close complete and ready. Each holds only the monitor GameObject, readonly and set by the
 * constructor, so listeners tell the steps apart by event type rather than by any field. Nothing
 * here enforces the order in which they are raised.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Events
{
    public class MonitorCloseCompleteEvent
    {
        public readonly GameObject monitor;

        public MonitorCloseCompleteEvent(GameObject monitor)
        {
            this.monitor = monitor;
        }
    }

    public class MonitorCloseStartEvent
    {
        public readonly GameObject monitor;

        public MonitorCloseStartEvent(GameObject monitor)
        {
            this.monitor = monitor;
        }
    }

    public class MonitorOpenCompleteEvent
    {
        public readonly GameObject monitor;

        public MonitorOpenCompleteEvent(GameObject monitor)
        {
            this.monitor = monitor;
        }
    }

    public class MonitorOpenStartEvent
    {
        public readonly GameObject monitor;

        public MonitorOpenStartEvent(GameObject monitor)
        {
            this.monitor = monitor;
        }
    }
    public class MonitorReadyEvent
    {
        public readonly GameObject monitor;

        public MonitorReadyEvent(GameObject monitor)
        {
            this.monitor = monitor;
        }
    }
}
