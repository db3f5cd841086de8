/*
 * Chooses the next calibration-related state as soon as the state is entered. Non-VR mode and
 * BHasFastPassTicket both apply fixed heights of 1.65 and 1.3 and go straight to landing; the
 * fast-pass path also calibrates at stand pose on the headset types that IsFocusTypeDevice
 * matches. Otherwise the standing and sitting heights saved in personal data decide the route. On
 * those headset types, valid heights together with IsStu lead to pose selection, and anything else
 * leads to height information. On other headsets, invalid heights or demo mode lead to
 * calibration; if not, the saved heights are applied and the user goes to landing, after a confirm
 * dialog when one headset type reports an invalid current height.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.AppEvents;
using VRMeeting.Dialog;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingNewLobbyCheckCalibrationDataState : IState
    {
        public override void EnterState()
        {
            if (VRSystem.instance.IsNonVRMode)
            {
                // The same fixed standing and sitting heights are used on the fast-pass path
                // below.
                VRMeetingAvatarManager.instance.SetHeights(1.65f, 1.3f);
                GotoNewLobbyLandingState();
            }
            else if (ExtendArgumentUtils.BHasFastPassTicket)
            {
                VRMeetingAvatarManager.instance.SetHeights(1.65f, 1.3f);
                if (IsFocusTypeDevice())
                {
                    // The HMD height is set to the unscaled stand-pose value first, and
                    // calibration at stand pose runs after that.
                    VRMeetingAvatarManager.instance.HMDHeightAdjuster.SetHMDHeight(VRMeetingAvatarManager.instance.UnscaledStandPoseHmdHeight);
                    VRMeetingAvatarManager.instance.CalibrateAtStandPose();
                }
                GotoNewLobbyLandingState();
            }
            else
            {
                // Both values come from the current personal saved data; IsHeightsValid treats
                // zero or a negative value as not set.
                var standingHeight = VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.standingHeight;
                var sittingHeight = VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.sittingHeight;
                if (IsFocusTypeDevice())
                {
                    // Example: standing 1.7 and sitting 1.2 with IsStu true lead to pose
                    // selection; standing 0 leads to height information whatever IsStu returns.
                    if (IsStu() && IsHeightsValid(standingHeight, sittingHeight))
                    {
                        VRMeetingAvatarManager.instance.SetHeights(standingHeight, sittingHeight);
                        GoToPoseSelectionState();
                    }
                    else
                    {
                        GoToHeightInformationState();
                    }
                }
                else
                {
                    // Demo mode sends the user to calibration even when both saved heights are
                    // valid.
                    if (!IsHeightsValid(standingHeight, sittingHeight) ||
                        VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.demoMode)
                    {
                        GotoNewLobbyCalibrationState();
                    }
                    else
                    {
                        // The heights are applied before the dialog check, so the user's landing
                        // choice below already uses the saved heights.
                        VRMeetingAvatarManager.instance.SetHeights(standingHeight, sittingHeight);
                        if (VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.Sunrise &&
                            VRMeetingAvatarManager.instance.UserHeightDetector.IsCurrentHeightValid == false)
                        {
                            // Only a stored value of exactly 1 turns the visualization on; a
                            // missing key reads as 0, which turns it off.
                            VRMeetingAvatarManager.instance.UserHeightDetector.ToggleHeightDetectVisualization(PlayerPrefs.GetInt("ShowUserHeightDetection", 0) == 1);
                            // OK goes to calibration and Cancel goes to landing;
                            // requireUserResponse is true, so nothing moves on until the user
                            // answers.
                            VRMeetingDialogManager.instance.OpenDialog(
                                name: "DetectDifferentHeightDialog",
                                priority: VRMeetingDialogManager.DialogPriority.Info,
                                type: VRMeetingDialogManager.DialogType.ConfirmCancelWithCheckBoxOption,
                                title: "STRING_MessageMenu_Title_HeightChange",
                                message: "STRING_MessageMenu_Message_HeightChange",
                                okCallback: GotoNewLobbyCalibrationState,
                                cancelCallback: GotoNewLobbyLandingState,
                                requireUserResponse: true);
                        }
                        else
                        {
                            GotoNewLobbyLandingState();
                        }
                    }
                }
            }
        }

        public override void ExitState()
        {
            // Always turns the visualization off, including when it was never turned on.
            VRMeetingAvatarManager.instance.UserHeightDetector.ToggleHeightDetectVisualization(false);
        }

        public override void UpdateState()
        {

        }

        /// <summary>
        /// Each Goto helper only raises a StateToChangeEvent on EventBus for its target state.
        /// </summary>
        private void GotoNewLobbyCalibrationState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyCalibrationState));
        }

        private void GotoNewLobbyLandingState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyLandingState));
        }

        private void GotoWaitLoginState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.WaitLogInState));
        }

        public void GotoAvatarHeadSelectionState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.AvatarHeadSelectionState));
        }

        public void GoToHeightInformationState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.HeightInformationState));
        }

        public void GoToPoseSelectionState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.PoseSelectionState));
        }

        public void GoToSelectAvatarSetupWayState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.SelectAvatarSetupWayState));
        }

        private bool IsFocusTypeDevice()
        {
            var headSetDevice = VRMeetingDataManager.instance.UsersData.Me.HeadSetDevice;
            return headSetDevice == VRHeadSetDevice.Focus ||
                headSetDevice == VRHeadSetDevice.Hubble;
        }
        /// <summary>
        /// True only when the login-page progress flag is set and demo mode is off.
        /// </summary>
        private bool IsStu()
        {
            return VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressLobbyLoginPage &&
                !VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.demoMode;
        }
        /// <summary>
        /// Both values must be strictly positive; for example, (1.7, 0) is invalid.
        /// </summary>
        private bool IsHeightsValid(float standingHeight, float sittingHeight)
        {
            return standingHeight > 0 && sittingHeight > 0;
        }
    }
}
