/*
 * Names the hand for a hand-left-gizmo notice; the value cannot change after construction.
 */
namespace VRMeeting.Events.Gizmo3D
{
    public class HandLeaveGizmoEvent
    {
        public readonly CommonComponent.Hand handId;

        public HandLeaveGizmoEvent(CommonComponent.Hand handId)
        {
            this.handId = handId;
        }
    }
}
