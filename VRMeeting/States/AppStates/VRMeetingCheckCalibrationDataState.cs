/*
 * Decides on entry whether height calibration is needed and, when it is not, applies heights to
 * the avatar manager and moves straight on. There are three paths. Non-VR mode uses fixed heights,
 * Focus headsets choose between pose selection and height information, and other headsets
 * calibrate unless valid saved heights exist and demo mode is off. Every decision happens in
 * EnterState and ends in a StateToChangeEvent; UpdateState and ExitState do nothing.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;
using VRMeeting.Users;

namespace VRMeeting.States.AppStates
{
    /// <summary>
    /// This state is responsible to check if the the personal calibrated data already exist or not.
    /// If it exists, no more calibration is needed, the saved heights are applied.
    /// If it's not existed, start the calibration process.
    /// </summary>
    public class VRMeetingCheckCalibrationDataState : IState
    {
        public override void EnterState()
        {
            //if it is Vax, then skip calibration
            if (VRSystem.instance.IsNonVRMode)
            {
                // Vax does not need to calibrate height or to know if the user
                // is in sitting mode or standing mode
                VRMeetingAvatarManager.instance.SetHeights(1.75f, 1.3f);

                // Unlike the calibration state's GotoNextState, this check ignores AvatarIndex, so
                // any customized avatar data leads to confirmation.
                if (VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CustomizedAvatarDataStatus == UserAvatarInfo.AvatarDataStatus.HasData)
                {
                    GotoAvatarConfirmState();
                }
                else
                {
                    GotoAvatarHeadSelectionState();
                }
                // Returning here keeps the headset branches below from also raising a state
                // change.
                return;
            }

            float standingHeight = VRMeetingDataManager.instance.UsersData.Me.StandPoseHmdHeight;
            float sittingHeight = VRMeetingDataManager.instance.UsersData.Me.SitPoseHmdHeight;
            //Other non-data in UsersData.Me, use personal saved data instead.
            float standingHeightCalibrated = VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.standingHeight;
            float sittingHeightCalibrated = VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.sittingHeight;

            // Focus headsets never reach the calibration state from this method.
            if (IsFocus())
            {
                if (IsStu())
                {
                    // Applies the saved calibrated heights as stored, then hands the choice of
                    // pose to the pose selection state.
                    VRMeetingAvatarManager.instance.SetHeights(standingHeightCalibrated, sittingHeightCalibrated);
                    GoToPoseSelectionState();
                }
                else
                {
                    // No heights are applied on this branch before the height information state is
                    // requested.
                    GoToHeightInformationState();
                }
            }
            else
            {
                // A negative saved height counts as not calibrated, and demo mode forces
                // calibration even when both heights are valid. For example, standing 1.7 with
                // sitting -1 goes to calibration.
                if (standingHeightCalibrated < 0f || sittingHeightCalibrated < 0f || VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.demoMode)
                {
                    GotoCalibrationState();
                }
                else
                {
                    // Reached only when both saved heights are zero or above and demo mode is off.
                    // For example, 1.7 and 1.2 are applied unchanged.
                    VRMeetingAvatarManager.instance.SetHeights(standingHeightCalibrated, sittingHeightCalibrated);

                    if (VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CustomizedAvatarDataStatus == UserAvatarInfo.AvatarDataStatus.HasData)
                    {
                        GotoAvatarConfirmState();
                    }
                    else
                    {
                        GotoAvatarHeadSelectionState();
                    }
                }
            }
        }

        public override void ExitState()
        {
        }

        public override void UpdateState()
        {
        }

        void GotoCalibrationState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(AppStateType.VRMeetingCalibrationState));
        }

        public void GotoAvatarConfirmState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(AppStateType.VRMeetingAvatarConfirmationState));
        }

        public void GotoAvatarHeadSelectionState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(AppStateType.VRMeetingAvatarHeadSelectionState));
        }
        
        public void GoToHeightInformationState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(AppStateType.VRMeetingHeightInformationState));
        }

        public void GoToPoseSelectionState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(AppStateType.VRMeetingPoseSelectionState));
        }

        bool IsFocus()
        {
            // Only an exact match with VRHeadSetDevice.Focus counts; every other device value
            // takes the non-Focus path.
            if (VRMeetingDataManager.instance.UsersData.Me.HeadSetDevice == VRHeadSetDevice.Focus)
            {
                return true;
            }
            return false;
        }

        bool IsStu()
        {
            // True only when progressLobbyLoginPage is set and demo mode is off, so a Focus user
            // in demo mode is always sent to height information.
            return VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressLobbyLoginPage && !VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.demoMode;
        }
    }
}
