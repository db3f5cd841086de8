/*
 * Read-only payload with the name of the UI page being left.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class UIPageOutEvent
    {
        public readonly string pageName;

        public UIPageOutEvent(string pageName)
        {
            this.pageName = pageName;
        }
    }
}
