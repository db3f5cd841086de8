/*
 * Prepares room entry. It fades out to the compositor, turns phone and tablet viewers to
 * landscape, initialises the movie texture manager and loads in-meeting audio; once that load
 * calls back, it goes to the room scene loading state.
 */
using CommonComponent;
using System.Collections;
using UnityEngine;
using VRMeeting.Events.AppEvents;
//using VRMeeting.Events.EnvironmentEvents;
using VRMeeting.Events.UI;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingLoadRoomResourceState : IState
    {
        public override void EnterState()
        {
            StartCoroutine(EnterCoroutine());
        }

        private void InitMoviePlayer()
        {
            HTCMoviePlayer.MovieTextureManager.Instance.Init();
        }

        public override void UpdateState()
        {
        }

        public override void ExitState()
        {
        }

        private void GotoLoadRoomSceneState()
        {
            EventBus.TriggerEvent<StateToChangeEvent>(new StateToChangeEvent(VRMeetingStateEnum.LoadRoomSceneState));
        }

        private IEnumerator EnterCoroutine()
        {
            // Yielding the fade-out makes the steps below wait until it has run its 0.5 s.
            yield return VRMeetingSteamVRCompositorController.instance.FadeOutToCompositor(0.5f);
            
            if (VRMeeting2DMenuManager.UiPlatform == ViewerModeUiPlatform.MobilePhone || VRMeeting2DMenuManager.UiPlatform == ViewerModeUiPlatform.Ipad)
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }

            InitMoviePlayer();
            // The state changes only from the audio loader's completion callback, so a load that
            // never calls back leaves the app in this state.
            VRMeetingAudioLoader.instance.LoadInMeetingAudio(GotoLoadRoomSceneState);
        }
    }
}
