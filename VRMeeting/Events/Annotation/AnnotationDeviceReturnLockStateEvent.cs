/*
 * Carries the answer to a lock query as one read-only flag, true when locked, fixed at
 * construction.
 */
namespace VRMeeting.Events.Annotation
{
    // The annotation (team note) device answers whether the host locked team notes.
    public class AnnotationDeviceReturnLockStateEvent
    {
        public readonly bool isLock;

        public AnnotationDeviceReturnLockStateEvent(bool isLock)
        {
            this.isLock = isLock;
        }
    }
}
