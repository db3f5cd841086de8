/*
 * Supplies the base scene-loading state with the room scene as its target and the post-load room
 * state as its successor.
 */
namespace VRMeeting.States.AppStates
{
    public class VRMeetingLoadRoomSceneState : ILoadSceneState
    {
        protected override VRMeetingScene TargetScene
        {
            get { return VRMeetingScene.RoomScene; }
        }

        protected override VRMeetingStateEnum NextState
        {
            get { return VRMeetingStateEnum.PostLoadRoomSceneState; }
        }
    }
}
