/*
 * Read-only payload naming the CommonComponent.Hand for which screen capture is being enabled.
 */
using UnityEngine;
namespace VRMeeting.Events.ScreenCapture
{
    public class EnableScreenCaptureEvent
    {
        public readonly CommonComponent.Hand targetHand;
        public EnableScreenCaptureEvent(CommonComponent.Hand targetHand)
        {
            this.targetHand = targetHand;
        }
    }
}
