/*
 * Read-only payload with the name of a UI page being entered.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class UIPageInEvent
    {
        public readonly string pageName;

        public UIPageInEvent(string pageName)
        {
            this.pageName = pageName;
        }

    }
}
