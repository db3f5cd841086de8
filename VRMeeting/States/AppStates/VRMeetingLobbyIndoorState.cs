/*
 * Checks on entry whether the session has a meeting room with a room ID. If it does, the state
 * moves on to loading that room's resources; if not, it logs and stays, with no work on update or
 * exit.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;

namespace VRMeeting.States.AppStates
{
    /// <summary>
    /// The online lobby: the multiplayer server's lobby is joined (VRMeetingServerConnectionState checked that the
    /// meeting room is not full, or that it is to be created). With a meeting room chosen in the session data the
    /// app goes on into that room: its resources, then its scene.
    /// </summary>
    public class VRMeetingLobbyIndoorState : IState
    {
        public override void EnterState()
        {
            MeetingRoomData meetingRoom = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData;
            // A null room and a room with a null or empty ID are treated alike: either keeps the
            // app in this state until another state change arrives.
            if (meetingRoom == null || string.IsNullOrEmpty(meetingRoom.RoomId))
            {
                Debug.Log("[VRMeetingLobbyIndoorState][EnterState] No meeting room chosen, stay in the lobby.");
                return;
            }
            Debug.Log("[VRMeetingLobbyIndoorState][EnterState] Go to meeting room: " + meetingRoom.RoomId);
            GotoLoadRoomResourceState();
        }

        public override void UpdateState()
        {
        }

        public override void ExitState()
        {
        }

        private void GotoLoadRoomResourceState()
        {
            EventBus.TriggerEvent<StateToChangeEvent>(new StateToChangeEvent(VRMeetingStateEnum.LoadRoomResourceState));
        }
    }
}
