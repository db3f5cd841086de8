/*
 * Leaves the meeting at once on entry by requesting a change to the room-disconnected alarm state;
 * it shows nothing and does nothing on update or exit.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.AppEvents;

namespace VRMeeting.States.AppStates
{
    /// <summary>
    /// The non-VR viewer's state after its leave button (OnlineRoomStateCanvasController.LeaveMeeting: "Leave meeting
    /// and change to detailed room info state"): the meeting is left as every leave of the room is, through the room
    /// disconnection (which goes on to unload the room's resources).
    /// </summary>
    public class VRMeetingNVDetailedRoomScreenState : IState
    {
        public override void EnterState()
        {
            Debug.Log("[VRMeetingNVDetailedRoomScreenState::EnterState] Leave the meeting.");
            // AlarmStateType is cast to int for the event, as the height state does with its State
            // values.
            EventBus.TriggerEvent(new StateToChangeEvent((int)AlarmStateType.RoomDisconnected));
        }

        public override void UpdateState()
        {
        }

        public override void ExitState()
        {
        }
    }
}
