using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;
using VRMeeting.Teleport;

namespace VRMeeting.Start
{
    /// <summary>
    /// The room's floor. In Unity the room scene holds it: a teleport area on the teleport layer that the teleport arc
    /// (TeleporterIdleState) and the viewer's double click (NoneLanneVoMoveController) land on. The room states here enter
    /// the online room without loading a room scene, so this script on the app root lays the floor as the online room state
    /// is entered (its top at the ground, under the big screens) and takes it away when it is left.
    /// </summary>
    public class RoomFloor : MonoBehaviour
    {
        private GameObject floor;

        private void OnEnable()
        {
            EventBus.StartListeningEvent<GoingToEnterAppStateEvent>(OnGoingToEnterAppState);
            EventBus.StartListeningEvent<ExitedAppStateEvent>(OnExitedAppState);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<GoingToEnterAppStateEvent>(OnGoingToEnterAppState);
            EventBus.StopListeningEvent<ExitedAppStateEvent>(OnExitedAppState);
        }

        private void OnExitedAppState(ExitedAppStateEvent theEvent)
        {
            if (theEvent.stateJustExited == (int)VRMeetingStateEnum.OnlineRoomState && floor != null)
            {
                Destroy(floor);
                floor = null;
            }
        }

        private void OnGoingToEnterAppState(GoingToEnterAppStateEvent theEvent)
        {
            if (theEvent.stateToEnter != (int)VRMeetingStateEnum.OnlineRoomState || floor != null)
            {
                return;
            }

            floor = new GameObject("RoomFloor");
            floor.layer = LayerMask.NameToLayer("Teleport");
            floor.transform.position = Vector3.down * 0.05f;
            floor.AddComponent<BoxCollider>().size = new Vector3(40f, 0.1f, 40f);
            floor.AddComponent<TeleportableObject>().CurrentTeleportingTag = TeleportingTag.Valid;
        }
    }
}
