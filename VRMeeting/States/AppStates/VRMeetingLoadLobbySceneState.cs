/*
 * Loads the lobby scene through the shared scene-loading base and then goes to the wait-VR state;
 * on exit it starts a three-second fade in from the compositor before the base exit runs.
 */
using UnityEngine;
using CommonComponent;
using LanneVo;
//using VRArtAPI;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingLoadLobbySceneState : ILoadSceneState
    {
        protected override VRMeetingScene TargetScene { get { return VRMeetingScene.LobbyScene; } }

        protected override VRMeetingStateEnum NextState { get { return VRMeetingStateEnum.WaitVrState; } }

        public override void EnterState()
        {
            base.EnterState();
        }

        public override void ExitState()
        {
            // Fade in
            StartCoroutine(VRMeetingSteamVRCompositorController.instance.FadeInFromCompositor(3f));

            base.ExitState();
        }
    }
}
