/*
 * Decides once, on entry, where the lobby scene goes next, based on the session's current file
 * room data; nothing runs on update or exit.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;

namespace VRMeeting.States.AppStates
{
    /// <summary>
    /// Entered from VRMeetingWaitVRState in the lobby scene: after the room login joined a file room (its GotoWaitState)
    /// and after the lobby scene is loaded again once a room is left. With a file room joined the app goes on to
    /// VRMeetingWaitState (on to that room); without one (the room's disconnection cleared the session) it goes back to
    /// the lobby landing, as the server and room connection states do when no room is joined.
    /// </summary>
    public class VRMeetingIntroduceState : IState
    {
        public override void EnterState()
        {
            FileRoomData fileRoomData = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData;
            // A missing record and one whose success flag is false both count as no room joined.
            // For example, a failed join leaves success false and sends the app to the lobby
            // landing rather than the wait state.
            if (fileRoomData != null && fileRoomData.success)
            {
                GotoWaitState();
            }
            else
            {
                Debug.Log("[VRMeetingIntroduceState][EnterState] No file room joined, back to the lobby landing.");
                GotoNewLobbyLandingState();
            }
        }

        public override void ExitState()
        {
        }

        public override void UpdateState()
        {
        }

        private void GotoWaitState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.WaitState));
        }

        private void GotoNewLobbyLandingState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyLandingState));
        }
    }
}
