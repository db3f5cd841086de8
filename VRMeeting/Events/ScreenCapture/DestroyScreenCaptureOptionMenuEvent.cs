/*
 * Read-only payload naming the hand whose option menu is to be destroyed; unlike the create event,
 * it carries no transform.
 */
using UnityEngine;



namespace VRMeeting.Events.ScreenCapture
{
    public class DestroyScreenCaptureOptionMenuEvent
    {
        public readonly CommonComponent.Hand menuSelectedHand;

        public DestroyScreenCaptureOptionMenuEvent(CommonComponent.Hand menuSelectedHand)
        {
            this.menuSelectedHand = menuSelectedHand;
        }
    }
}
