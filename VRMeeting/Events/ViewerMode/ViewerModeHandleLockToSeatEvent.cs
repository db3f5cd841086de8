/*
 * Carries a lock flag and an optional specific seat, with defaults false and -1.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeHandleLockToSeatEvent
    {
        public readonly bool isLock;
        public readonly bool isSpecificSeat;
        /// <summary>
        /// The -1 initializer is overwritten by the constructor, whose own default is also -1.
        /// </summary>
        public readonly int seatIndex = -1;

        public ViewerModeHandleLockToSeatEvent(bool isLock, bool isSpecificSeat = false, int seatIndex = -1)
        {
            this.isLock = isLock;
            this.isSpecificSeat = isSpecificSeat;
            this.seatIndex = seatIndex;
        }
    }
}
