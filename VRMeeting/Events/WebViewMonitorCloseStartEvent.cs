/*
 * Same payload as the other monitor messages: one read-only GameObject.
 */
using UnityEngine;

namespace VRMeeting.Events
{
    public class WebViewMonitorCloseStartEvent
    {
        public readonly GameObject monitor;

        public WebViewMonitorCloseStartEvent(GameObject monitor)
        {
            this.monitor = monitor;
        }
    }
}
