/*
 * Wraps one monitor GameObject reference; only the type differs from its siblings.
 */
using UnityEngine;

namespace VRMeeting.Events
{
    public class WebViewMonitorOpenStartEvent
    {
        public readonly GameObject monitor;

        public WebViewMonitorOpenStartEvent(GameObject monitor)
        {
            this.monitor = monitor;
        }
    }
}
