/*
 * Resets room-level state after a meeting, namely the user subregions and the in-meeting audio,
 * and prepares the legal info web view. On a phone or iPad it then resets the screen rotation
 * rules. Next it requests the lobby scene reload, all synchronously within EnterState.
 */
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.AppEvents;
using CommonComponent;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingUnloadRoomResourceState : IState
    {
        public override void EnterState()
        {
            VRMeetingUserSubregionManager.instance.Reset();
            VRMeetingAudioLoader.instance.UnloadInMeetingAudio();
            VRMeetingLegalInfoManager.instance.InitWebView();
            // Desktop and other platforms skip the orientation changes entirely.
            if (VRMeeting2DMenuManager.UiPlatform == ViewerModeUiPlatform.MobilePhone || VRMeeting2DMenuManager.UiPlatform == ViewerModeUiPlatform.Ipad)
            {
                if (VRMeeting2DMenuManager.UiPlatform == ViewerModeUiPlatform.Ipad)
                {
                    // The iPad is held to landscape only, starting on LandscapeLeft.
                    UnityEngine.Screen.autorotateToLandscapeLeft = true;
                    UnityEngine.Screen.autorotateToLandscapeRight = true;
                    UnityEngine.Screen.autorotateToPortrait = false;
                    UnityEngine.Screen.autorotateToPortraitUpsideDown = false;
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                }
                else if (VRMeeting2DMenuManager.UiPlatform == ViewerModeUiPlatform.MobilePhone)
                {
                    UnityEngine.Screen.autorotateToLandscapeLeft = true;
                    UnityEngine.Screen.autorotateToLandscapeRight = true;
                    // A phone may also rotate to portrait and is handed back to automatic
                    // rotation; upside-down portrait stays disabled.
                    UnityEngine.Screen.autorotateToPortrait = true;
                    UnityEngine.Screen.autorotateToPortraitUpsideDown = false;
                    Screen.orientation = ScreenOrientation.AutoRotation;
                }
            }
            // Requested on every platform as soon as the cleanup above has run.
            GotoReloadLobbySceneState();
        }

        public override void UpdateState() { }

        public override void ExitState() { }

        private void GotoReloadLobbySceneState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(State.EState_ReloadLobbyScene));
        }

    }
}
