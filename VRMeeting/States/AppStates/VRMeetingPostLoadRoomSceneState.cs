/*
 * Starts a three-second fade in from the compositor and, without waiting for it, requests the room
 * connection state, so the fade and the connection overlap.
 */
using CommonComponent;
using VRMeeting.Events.AppEvents;

namespace VRMeeting.States.AppStates
{
    /// <summary>
    /// The meeting room's scene is loaded (VRMeetingLoadRoomSceneState): the view faded out to the compositor while
    /// the room's resources loaded (VRMeetingLoadRoomResourceState) fades back in and the app joins the room.
    /// </summary>
    public class VRMeetingPostLoadRoomSceneState : IState
    {
        public override void EnterState()
        {
            // StartCoroutine returns at the fade's first yield, so the state change below is
            // raised while the fade is still running.
            StartCoroutine(VRMeetingSteamVRCompositorController.instance.FadeInFromCompositor(3f));
            GotoRoomConnectionState();
        }

        public override void UpdateState()
        {
        }

        public override void ExitState()
        {
        }

        private void GotoRoomConnectionState()
        {
            EventBus.TriggerEvent<StateToChangeEvent>(new StateToChangeEvent(VRMeetingStateEnum.RoomConnectionState));
        }
    }
}
