/*
 * Settles whether the session runs in VR or in non-VR viewer mode, then waits until the app is
 * ready before moving on. Entry either decides at once (mobile VR platform, no VR device, or a
 * headset already worn) or shows a warning canvas. In that last case it waits for a
 * SelectVRNonVRModeEvent, or for UpdateState to see the headset put on. A coroutine started on
 * entry gates the transition: overlay menus closed, decision made, common and lobby prefabs
 * loaded. It then applies viewer-mode settings and picks the next state. ExitState records the
 * headset device and starts network checking.
 */
using CommonComponent;
using System.Collections;
using UnityEngine;
//using VRMeeting.Audio;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.ViewerMode;
using VRMeeting.NoneVR;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Events.UI;
using VRMeeting.Events;
using VRMeeting.Dialog;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingSelectVRNonVRModeState : IState
    {
        /// <summary>
        /// Set by whichever path makes the VR or non-VR decision. The coroutine passes its second
        /// gate only once this is true.
        /// </summary>
        private bool readyGotoNextState = false;

        public override void EnterState()
        {
            EventBus.StartListeningEvent<SelectVRNonVRModeEvent>(OnSelectVRNonVRMode);
            // Started before the branches below. Its first yield defers every check to a later
            // frame, so a decision made in these branches is already visible by then.
            StartCoroutine(CheckCurrentDBCount());

            if (VRSystem.instance.CurrentPlatform == VRSystem.VRPlatform.WaveVR || VRSystem.instance.CurrentPlatform == VRSystem.VRPlatform.OculusVRMobile)
            {
                EventBus.TriggerEvent(new ViewerModeCanvasDisplayEvent(ViewerModeCanvasController.ViewerModeCanvasState.WarningMsg, false));
                VRSystem.instance.SetNonVRMode(false);
                readyGotoNextState = true;
            }
            else if (!VRSystem.instance.HasVRDevice)
            {
                Debug.Log("[VRMeetingSelectVRNonVRModeState::EnterState] VRSystem.instance.HasVRDevice is false, go to next state immediately");
                EventBus.TriggerEvent(new ViewerModeCanvasDisplayEvent(ViewerModeCanvasController.ViewerModeCanvasState.WarningMsg, false));
                NoneVRPlayerUtils.SetTargetFrameRateForViewerMode();
                readyGotoNextState = true;
            }
            else if (VRSystem.instance.HmdManager.IsWearingHeadset())
            {
                Debug.Log("[VRMeetingSelectVRNonVRModeState::EnterState] IsWearingHeadset true, go to next state immediately");
                EventBus.TriggerEvent(new ViewerModeCanvasDisplayEvent(ViewerModeCanvasController.ViewerModeCanvasState.WarningMsg, false));
                VRSystem.instance.SetNonVRMode(false);
                readyGotoNextState = true;
                EventBus.TriggerEvent(new ViewerModeCanvasDisplayEvent(ViewerModeCanvasController.ViewerModeCanvasState.WarningMsg, true));
            }
            else
            {
                // Only this branch leaves the flag false. The state then waits for the user's
                // choice, or for UpdateState to detect the headset.
                EventBus.TriggerEvent(new ViewerModeCanvasDisplayEvent(ViewerModeCanvasController.ViewerModeCanvasState.WarningMsg, true));
            }
        }

        public override void UpdateState()
        {
            // Checked every frame until a decision is made. Putting the headset on while the
            // choice is pending selects VR mode.
            if (!readyGotoNextState && VRSystem.instance.HmdManager.IsWearingHeadset())
            {
                Debug.Log("[VRMeetingSelectVRNonVRModeState::UpdateState] IsWearingHeadset true, go to next state immediately");
                VRSystem.instance.SetNonVRMode(false);
                readyGotoNextState = true;
            }
        }

        public override void ExitState()
        {
            EventBus.StopListeningEvent<SelectVRNonVRModeEvent>(OnSelectVRNonVRMode);
            VRMeetingDataManager.instance.UsersData.Me.HeadSetDevice = VRSystem.instance.CurrentHeadSetDevice;
            VRMeetingNetworkCheckingManager.instance.StartChecking();
        }

        private void OnSelectVRNonVRMode(SelectVRNonVRModeEvent nowEvent)
        {
            // An explicit choice from the event sets the mode either way. Only viewer mode also
            // applies the viewer-mode target frame rate.
            VRSystem.instance.SetNonVRMode(nowEvent.isNonVRMode);
            if(nowEvent.isNonVRMode)
            {
                NoneVRPlayerUtils.SetTargetFrameRateForViewerMode();
            }
            readyGotoNextState = true;
            Debug.Log("[VRMeetingSelectVRNonVRModeState::onSelectVRNonVRMode] VRSystem.instance.IsNonVRMode is " + VRSystem.instance.IsNonVRMode);
        }

        private IEnumerator CheckCurrentDBCount()
        {
            yield return null; //yield a frame to wait for system loading..

            Debug.Log("[VRMeetingSelectVRNonVRModeState]: Check current overlay menu count...");
            // The gates run in order and each polls once per frame. None of them times out, so a
            // menu that never closes holds the state here.
            while (VRMeetingControllerLaserPointerManager.instance.GetCurrentOverlayMenuCount() != 0)
            {
                yield return null; //yield a frame to wait for unnecessary menu to close..
            }
            Debug.Log("[VRMeetingSelectVRNonVRModeState]: No overlay menu exist, wait for vr non-vr select.");

            while (!readyGotoNextState)
            {
                yield return null; //wait for vr non-vr selection
            }
            Debug.Log("[VRMeetingSelectVRNonVRModeState]: VR non-VR selected, wait for common prefab and lobby prefab loaded.");

            while (!VRMeetingPrefabManager.instance.IsCommonPrefabLoaded 
                || !VRMeetingPrefabManager.instance.IsLobbyPrefabLoaded)
            {
                yield return null; //wait for common and lobby prefab being loaded..
            }
            Debug.Log("[VRMeetingSelectVRNonVRModeState]: Go to next state.");

            GotoNextState();
        }

        private void GotoNextState()
        {
            // Viewer settings are applied only after every gate has passed, using the mode flag as
            // it stands at that moment.
            if (VRSystem.instance.IsNonVRMode)
            {
                VRMeetingAudioMixerManager.instance.SetVolume("Sound2D-2", 0); // only mute game sound for viewer
                VRMeetingControllerLaserPointerManager.instance.IsViewerMode = true;
            }

            // The fast-pass ticket mutes environment sound independently of VR or viewer mode.
            if (ExtendArgumentUtils.BHasFastPassTicket)
            {
                VRMeetingAudioMixerManager.instance.SetEnvironmentSoundMute(true);
            }

            // Non-VR mobile mode skips avatar setup and goes straight to waiting for a file code.
            // Every other case goes to avatar setup.
            if (NoneVRPlayerUtils.IsNonVrMobileMode())
            {
                EventBus.TriggerEvent(new StateToChangeEvent(AppState.WaitForEnterFileCodeState));
            }
            else
            {
                EventBus.TriggerEvent(new StateToChangeEvent(AppState.SelectAvatarSetupWayState));
            }
        }
    }
}
