/*
 * Names the hand for a hand-close-to-gizmo notice, readonly once constructed.
 */
namespace VRMeeting.Events.Gizmo3D
{
    public class HandCloseGizmoEvent
    {
        public readonly CommonComponent.Hand handId;

        public HandCloseGizmoEvent(CommonComponent.Hand handId)
        {
            this.handId = handId;
        }
    }
}
