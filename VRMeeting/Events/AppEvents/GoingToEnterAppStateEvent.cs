/*
 * Event carrying the state about to be entered as an int, the same id form that StateToChangeEvent
 * stores.
 */
namespace VRMeeting.Events.AppEvents
{
    /// <summary>Raised by VRMeetingStateManager before it leaves the current state for stateToEnter.</summary>
    public class GoingToEnterAppStateEvent
    {
        public int stateToEnter;

        public GoingToEnterAppStateEvent(int stateToEnter)
        {
            this.stateToEnter = stateToEnter;
        }
    }
}
