/*
 * Carries one read-only float rotationAngle; no unit or range is enforced here.
 */
namespace VRMeeting.Events.TeleportEvents
{
    public class StartLockToSeatTeleportingEvent
    {
        public readonly float rotationAngle;

        public StartLockToSeatTeleportingEvent(float rotationAngle)
        {
            this.rotationAngle = rotationAngle;
        }
    }
}
