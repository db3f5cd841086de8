/*
 * Shows the logo for a fixed time, then fades out to the compositor and asks the event bus to
 * switch to the lobby-scene loading state. All of this runs in one coroutine started on entry;
 * exit and update do nothing.
 */
using CommonComponent;
using System.Collections;
using UnityEngine;
using VRMeeting.AnimationHandler;
using VRMeeting.Events.AppEvents;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingLogoState : IState
    {
        private FadeAnimHandler logoAnimController;

        public override void EnterState()
        {
            this.KeepLogoAndDisappear();
        }

        public override void ExitState()
        {
        }

        public override void UpdateState()
        {
        }

        private void KeepLogoAndDisappear()
        {
            StartCoroutine(WaitAndGotoLoadLobbyScene());
        }

        private IEnumerator WaitAndGotoLoadLobbyScene()
        {
            // In non-VR mode the logo wait is skipped, so only the half-second fade delays the
            // state change.
            if (!VRSystem.instance.IsNonVRMode)
            {
                yield return new WaitForSeconds(showingLogoSeconds);
            }

            yield return VRMeetingSteamVRCompositorController.instance.FadeOutToCompositor(0.5f);

            GotoLoadLobbySceneState();
        }

        private void GotoLoadLobbySceneState()
        {
            EventBus.TriggerEvent<StateToChangeEvent>(new StateToChangeEvent(VRMeetingStateEnum.LoadLobbySceneState));
        }

        /// <summary>
        /// Seconds the logo stays up before the fade starts; read only in VR mode.
        /// </summary>
        private float showingLogoSeconds = 7f;
    }

}
