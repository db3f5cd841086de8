/*
 * Carries one read-only GameObject for the monitor concerned, fixed at construction.
 */
using UnityEngine;

namespace VRMeeting.Events
{
    public class WebViewMonitorReadyEvent
    {
        public readonly GameObject monitor;

        public WebViewMonitorReadyEvent(GameObject monitor)
        {
            this.monitor = monitor;
        }
    }
}
