/*
 * Runs the lobby landing screen. On entry it closes the login wait logo, unmutes environment sound
 * when BHasFastPassTicket is not set, subscribes to button and viewer-mode events, and makes sure
 * a Teleporter exists. If there is no current avatar data, it sends the user to the check-avatar
 * state; otherwise it creates the landing menu, records and saves login-page progress the first
 * time, marks the state visited, and raises NewLobbyInitialUIEvent. Button clicks become state
 * changes or settings menus. ExitState undoes the subscriptions, clears the last force-leave
 * reason, and tears down the landing and settings menus.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.UI;
using VRMeeting.Events.ViewerMode;
using VRMeeting.NewLobby;
using VRMeeting.NewLobby.Events.UI;
using VRMeeting.Menu;
using VRMeeting.Teleport;
using VRMeeting.DebugFunctions;
using VRMeeting.Multiplayer;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingNewLobbyLandingState : IState
    {
        /// <summary>
        /// Cached across entries: created only when null and reset to null in DestroyLandingMenu,
        /// so each entry has at most one landing menu.
        /// </summary>
        NewLobbyLandingController newLobbyLandingController;
        DebugHandMadeAvatarDevice debugHandMadeAvatarDevice;
        public override void EnterState()
        {
            VRMeetingUserLoginManager.instance.CloseWaitMenuLogo();

            // Unmutes only when sound is muted and BHasFastPassTicket is not set; with the ticket,
            // an existing mute stays on.
            if (VRMeetingAudioMixerManager.instance.IsEnvironmentSoundMute() &&
                !ExtendArgumentUtils.BHasFastPassTicket)
            {
                VRMeetingAudioMixerManager.instance.SetEnvironmentSoundMute(false);
            }
            // The subscriptions come before the early return below, so the StopListeningEvent
            // calls in ExitState match them on both paths.
            EventBus.StartListeningEvent<NewLobbyBtnClickedEvent>(OnBtnClickedEvent);
            EventBus.StartListeningEvent<ViewerModeAvatarSelectionUiOpenEvent>(OnViewerModeAvatarSelectionUiOpenEvent);
            EnableTeleportIfNeed();

            // Returns before any menu is created or progress is saved when there is no avatar to
            // show.
            if (VRMeetingAvatarCreatorManager.instance.CurrentAvatarData == null)
            {
                GotoNewLobbyCheckAvatarAvailableState();
                return;
            }
            if (newLobbyLandingController == null)
            {
                // Placed at a fixed world position and rotated 180 degrees about Y.
                var landingMenu = GameObject.Instantiate(VRMeetingPrefabManager.instance.NewLobbyMenuPrefabsCategory.landingPrefab, new Vector3(0.0042f, 1.374f, -2.56f), Quaternion.Euler(0f, 180f, 0f));
                newLobbyLandingController = landingMenu.GetComponent<NewLobbyLandingController>();
            }

            // Read before the flag is set so the server save happens only on the first change. For
            // example, false becomes true and triggers a save; on a later entry it is already
            // true, and nothing is saved.
            bool needSaveData = !VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressLobbyLoginPage;
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressLobbyLoginPage = true;
            if (needSaveData)
            {
                VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer();
            }
            VRMeetingAppFlowSupportingData.SetStateVisited(VRMeetingStateEnum.NewLobbyLandingState);
            EventBus.TriggerEvent(new NewLobbyInitialUIEvent());
        }

        public override void ExitState()
        {
            // Cleared to None on every exit from landing.
            VRMeetingMultiplayerManager.instance.LastForceLeaveRoomReason = CommonComponent.Multiplayer.ForceLeaveRoomReason.None;
            EventBus.StopListeningEvent<NewLobbyBtnClickedEvent>(OnBtnClickedEvent);
            EventBus.StopListeningEvent<ViewerModeAvatarSelectionUiOpenEvent>(OnViewerModeAvatarSelectionUiOpenEvent);
            DestroyLandingMenu();
            DestroySettingsMenu();
        }

        public override void UpdateState()
        {
        }

        /// <summary>
        /// Creates a new GameObject holding the component and keeps a reference so
        /// DestroyDebugHandMadeAvatarDevice can remove the whole object.
        /// </summary>
        void CreateDebugHandMadeAvatarDevice()
        {
            GameObject inputDevice = new GameObject("HandMadeAvatarDebugDevice");
            debugHandMadeAvatarDevice = inputDevice.AddComponent<DebugHandMadeAvatarDevice>();
        }

        void DestroyDebugHandMadeAvatarDevice()
        {
            if (debugHandMadeAvatarDevice != null)
            {
                GameObject.Destroy(debugHandMadeAvatarDevice.gameObject);
            }
        }

        private void OnStartMeetingCallback()
        {
            // Only reads the current mute state for the log; the state is not changed here.
            Debug.Log("[VRMeetingNewLobbyLandingState]: Set mic mute as " + VRMeetingVoiceChatManager.instance.IsLocalPlayerMute().ToString());

            // Personal-office rooms turn the room user role on and go to the personal office
            // state; every other room turns it off and goes to the wait state.
            if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonalOffice)
            {
                VRMeetingMultiplayerManager.instance.EnableRoomUserRole = true;
                GotoRTMPersonalOfficeState();
                
            }
            else
            {
                VRMeetingMultiplayerManager.instance.EnableRoomUserRole = false;
                GotoWaitState();
            }
        }
        private void OnBtnClickedEvent(NewLobbyBtnClickedEvent theEvent)
        {
            // Button types not listed here do nothing.
            switch (theEvent.btnType)
            {
                case NewLobbyLandingBtnType.AvatarCreatorBtn:
                    GotoNewLobbyForceUpdateAvatarState();
                    break;

                case NewLobbyLandingBtnType.RecalibrateBtn:
                    GotoRedoCalibrationState();
                    break;

                case NewLobbyLandingBtnType.SettingBtn:
                    // SettingBtn reopens the page that was open last, while AudioSettingBtn always
                    // opens the Audio page.
                    PDSSettingsMenuHelper.OpenSettingsMenu(PDSSettingsMenuHelper.SettingsPage.PreviousOpened, LaunchSettingsMenuMethod.Manually);
                    break;

                case NewLobbyLandingBtnType.SignOutBtn:
                    SignOutBtnClicked();
                    break;

                case NewLobbyLandingBtnType.StartMeetingBtn:
                    OnStartMeetingCallback();
                    break;

                case NewLobbyLandingBtnType.AudioSettingBtn:
                    PDSSettingsMenuHelper.OpenSettingsMenu(PDSSettingsMenuHelper.SettingsPage.Audio, LaunchSettingsMenuMethod.Manually);
                    break;

                case NewLobbyLandingBtnType.EditHeightBtn:
                    GoToHeightInformationState();
                    break;
            }
        }
        
        private void SignOutBtnClicked()
        {
            EventBus.TriggerEvent(new MenuItemSelectEvent());
            // The callback is set before the logout menu opens, so confirming the logout runs
            // DoAppllicationQuit.
            VRMeetingUserLoginManager.instance.ConfirmedLogoutCallback = DoAppllicationQuit;
            VRMeetingUserLoginManager.instance.OpenLogoutMenu();
        }

        public void DoAppllicationQuit()
        {
            // Clears the stored callback first, so a later logout menu does not run this method
            // again unless the callback is set again.
            VRMeetingUserLoginManager.instance.ConfirmedLogoutCallback = null;

            // With BHasFastPassTicket the app quits; otherwise the user goes back to the CheckSSO
            // state.
            if (ExtendArgumentUtils.BHasFastPassTicket)
            {
                Application.Quit();
            }
            else
            {
                GotoCheckSSOState();
            }
        }

        private void DestroyLandingMenu()
        {
            if (newLobbyLandingController != null)
            {
                // Unity's Destroy takes effect at the end of the frame, so deactivating first
                // hides the menu at once; setting the field to null lets the next entry build a
                // new menu.
                newLobbyLandingController.gameObject.SetActive(false);
                GameObject.Destroy(newLobbyLandingController.gameObject);
                newLobbyLandingController = null;
            }
        }

        private void DestroySettingsMenu()
        {
            PDSSettingsMenuHelper.CloseSettingsMenu();
        }

        private void EnableTeleportIfNeed()
        {
            // Reuses any existing Teleporter in the scene, so repeated entries do not add extra
            // copies.
            if (GameObject.FindObjectOfType<Teleporter>() == null)
            {
                GameObject teleporter = new GameObject("Teleporter");
                teleporter.AddComponent<Teleporter>();
            }
        }

        private void OnViewerModeAvatarSelectionUiOpenEvent(ViewerModeAvatarSelectionUiOpenEvent theEvent)
        {
            // The viewer-mode event leads to the same force-update avatar state as
            // AvatarCreatorBtn.
            GotoNewLobbyForceUpdateAvatarState();
        }

        private void GotoWaitState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.WaitState));
        }

        private void GotoRTMPersonalOfficeState()
        {
            Debug.Log("[VRMeetingNewLobbyLandingState] GotoRTMPersonalOfficeState");
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.RtmPersonOfficeState));
        }
        private void GotoCheckSSOState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.CheckSSOState));
        }
        private void GotoNewLobbyCheckAvatarAvailableState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyCheckAvatarAvailableState));
        }
        private void GotoNewLobbyAvatarSelectionState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyAvatarSelectionState));
        }
        private void GotoRedoCalibrationState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyCalibrationState));
        }
        private void GotoWaitLoginState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.WaitLogInState));
        }
        private void GotoNewLobbyForceUpdateAvatarState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyForceUpdateAvatarState));
        }

        private void GoToHeightInformationState()
        {
            // Raises EditHeightState, which differs from the HeightInformationState raised by the
            // calibration-check state's method of the same name.
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.EditHeightState));
        }
    }
}
