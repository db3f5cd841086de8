/*
 * Payload naming the hand whose gizmo handle drag ended, fixed once constructed.
 */
namespace VRMeeting.Events.Gizmo3D
{
    public class EndDragGizmoHandleEvent
    {
        public readonly CommonComponent.Hand handId;

        public EndDragGizmoHandleEvent(CommonComponent.Hand handId)
        {
            this.handId = handId;
        }
    }
}
