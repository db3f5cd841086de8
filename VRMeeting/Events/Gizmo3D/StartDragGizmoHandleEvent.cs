/*
 * Payload naming the hand that began dragging a gizmo handle, readonly after construction.
 */
namespace VRMeeting.Events.Gizmo3D
{
    public class StartDragGizmoHandleEvent
    {
        public readonly CommonComponent.Hand handId;

        public StartDragGizmoHandleEvent(CommonComponent.Hand handId)
        {
            this.handId = handId;
        }
    }
}
