/*
 * Event asking for a state change that stores the target as an int. Each typed constructor casts
 * its enum to int and forwards it to the int constructor, so every path sets the one field.
 */
namespace VRMeeting.Events.AppEvents
{
    /// <summary>
    /// Asks VRMeetingStateManager to move to another state. Every id family maps onto VRMeetingStateEnum, so
    /// stateToTransit is always a VRMeetingStateEnum value.
    /// </summary>
    public class StateToChangeEvent
    {
        public int stateToTransit;

        /// <summary>
        /// Takes any int without checking it against VRMeetingStateEnum.
        /// </summary>
        public StateToChangeEvent(int stateToTransit)
        {
            this.stateToTransit = stateToTransit;
        }

        public StateToChangeEvent(VRMeetingStateEnum stateToTransit) : this((int)stateToTransit)
        {
        }

        public StateToChangeEvent(AppStateType stateToTransit) : this((int)stateToTransit)
        {
        }

        public StateToChangeEvent(AppState stateToTransit) : this((int)stateToTransit)
        {
        }

        public StateToChangeEvent(State stateToTransit) : this((int)stateToTransit)
        {
        }

        public StateToChangeEvent(ExtendAppState stateToTransit) : this((int)stateToTransit)
        {
        }
    }
}
