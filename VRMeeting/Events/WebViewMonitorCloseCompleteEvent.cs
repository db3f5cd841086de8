/*
 * Carries one Unity GameObject reference for the monitor, read-only once constructed.
 */
using UnityEngine;

namespace VRMeeting.Events
{
    public class WebViewMonitorCloseCompleteEvent
    {
        public readonly GameObject monitor;

        public WebViewMonitorCloseCompleteEvent(GameObject monitor)
        {
            this.monitor = monitor;
        }
    }
}
