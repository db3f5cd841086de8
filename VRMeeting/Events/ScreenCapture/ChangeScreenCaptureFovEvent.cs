/*
 * Read-only payload carrying a field-of-view angle named in degrees, stored without clamping.
 */
using UnityEngine;

namespace VRMeeting.Events.ScreenCapture
{
    public class ChangeScreenCaptureFovEvent
    {
        public readonly float degree;

        public ChangeScreenCaptureFovEvent(float degree)
        {
            this.degree = degree;
        }
    }
}
