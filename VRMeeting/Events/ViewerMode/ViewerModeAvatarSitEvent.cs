/*
 * Carries a seat index that is -1 when the constructor argument is omitted.
 */
namespace VRMeeting.Events.ViewerMode 
{
    public class ViewerModeAvatarSitEvent
    {
        public readonly int seatIndex;

        public ViewerModeAvatarSitEvent(int inSeatIndex = -1)
        {
            seatIndex = inSeatIndex;
        }
    }
}
