/*
 * Picks the lobby scene when the NewLobby launch argument is present and the user-login scene
 * otherwise, then hands over to the SSO check state. Entry first fades out to the compositor over
 * half a second before the base entry runs; exit starts a three-second fade back in alongside the
 * base exit.
 */
using System.Collections;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.UI;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingLoadUserLoginSceneState : ILoadSceneState
    {
        protected override VRMeetingScene TargetScene
        {
            get 
            {
                if (ExtendArgumentUtils.IsContainArgument(ExtendArgument.NewLobby))
                {
                    return VRMeetingScene.LobbyScene;
                }
                else
                {
                    return VRMeetingScene.UserLoginScene;
                }
            }
        }

        protected override VRMeetingStateEnum NextState
        {
            get { return VRMeetingStateEnum.CheckSSOState; }
        }

        public override void EnterState()
        {
            StartCoroutine(FadeOutToLogoAndLoadScene());
        }
        IEnumerator FadeOutToLogoAndLoadScene()
        {
            yield return this.FadeOutToLogoCoroutine();
            // Waits one more frame after the fade has finished before the base entry runs.
            yield return null;
            base.EnterState();
        }
        public override void ExitState()
        {
            StartCoroutine(VRMeetingSteamVRCompositorController.instance.FadeInFromCompositor(3f));

            base.ExitState();
        }

        private IEnumerator FadeOutToLogoCoroutine()
        {
            yield return VRMeetingSteamVRCompositorController.instance.FadeOutToCompositor(0.5f);
        }
    }
}
