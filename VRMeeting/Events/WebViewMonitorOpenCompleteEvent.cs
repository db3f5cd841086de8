/*
 * Holds the monitor GameObject in a read-only field set by the constructor.
 */
using UnityEngine;

namespace VRMeeting.Events
{
    public class WebViewMonitorOpenCompleteEvent
    {
        public readonly GameObject monitor;

        public WebViewMonitorOpenCompleteEvent(GameObject monitor)
        {
            this.monitor = monitor;
        }
    }
}
