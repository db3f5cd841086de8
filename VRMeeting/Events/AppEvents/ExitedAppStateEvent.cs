/*
 * Event carrying the exited state id as a plain int, the same form that StateToChangeEvent stores.
 */
namespace VRMeeting.Events.AppEvents
{
    /// <summary>Raised by VRMeetingStateManager once stateJustExited has exited.</summary>
    public class ExitedAppStateEvent
    {
        public int stateJustExited;

        public ExitedAppStateEvent(int stateJustExited)
        {
            this.stateJustExited = stateJustExited;
        }
    }
}
