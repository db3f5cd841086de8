/*
 * Payload-free message whose meaning comes entirely from its type.
 */
namespace VRMeeting.Events.UerLoginEvent
{
    public class RefreshTokenFailedEvent
    {
        public RefreshTokenFailedEvent()
        {
        }
    }
}
