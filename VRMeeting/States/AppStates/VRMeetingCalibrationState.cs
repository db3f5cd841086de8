/*
 * Runs the height calibration step. On entry it listens for a force-to-calibration event and
 * spawns the calibration menu with four callbacks attached. The two measuring callbacks take a
 * headset height from the avatar manager and write it into personal saved data. The two confirm
 * callbacks move the flow on: standing confirmation either finishes calibration or moves telemetry
 * to the sitting page, and sitting confirmation always finishes. Finishing closes and destroys the
 * menu, then requests avatar confirmation or head selection. ExitState saves the personal data to
 * the server and stops listening.
 */
using CommonComponent;
using CommonComponent.LogManager;
using UnityEngine;
using LanneVo;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.AppFlow;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Menu;
using VRMeeting.Users;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingCalibrationState : IState
    {
        /// <summary>
        /// Set by OpenCalibrationMenu and used by CloseCalibrationMenu; it is null until the first
        /// open.
        /// </summary>
        CalibrationMenuController calibrationMenuController = null;
        public override void EnterState()
        {
            // Subscribing before opening the menu lets a force event raised during this state
            // reopen it; ExitState removes the subscription.
            EventBus.StartListeningEvent<ForceToCalibrationStateEvent>(ForceToCalibrationState);
            OpenCalibrationMenu();
        }


        public override void UpdateState()
        {
        }

        public override void ExitState()
        {
            // Persists the heights that the measuring callbacks wrote into personal saved data.
            VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer();
            // Trick: We need to stop listening event because we might enter calibration state while calibrating
            EventBus.StopListeningEvent<ForceToCalibrationStateEvent>(ForceToCalibrationState);
        }

        private void OpenCalibrationMenu()
        {
            // Spawns the menu at a fixed world position, rotated 180 degrees about Y.
            var menuGameObject = GameObject.Instantiate(VRMeetingPrefabManager.instance.MenuPrefabsCategory.calibrationMenuPrefab,
                                                  new Vector3(0, 0, -2.827f), Quaternion.Euler(new Vector3(0, 180, 0)));
            calibrationMenuController = menuGameObject.GetComponent<CalibrationMenuController>();
            // Uses the same flag that OnCalibrateStandingPoseConfirmed checks, so the menu and
            // this state agree on whether a sitting step follows.
            calibrationMenuController.IsCalibrateSittingPose = LanneVoManager.instance.IsEnableSittingPose;

            // The callbacks are assigned before Open, so the menu can report from its first page.
            calibrationMenuController.OnStandingPoseConfirmedCallback = OnCalibrateStandingPoseConfirmed;
            calibrationMenuController.OnSittingPoseConfirmedCallback = OnCalibrateSittingPoseConfirmed;
            calibrationMenuController.OnMeasuringStandingHeightCallback = OnMeasuringStandingHeight;
            calibrationMenuController.OnMeasuringSittingHeightCallback = OnMeasuringSittingHeight;

            calibrationMenuController.Open();

            #region Telemetry
            // Both the overall page and the standing page are logged as entered as soon as the
            // menu opens.
            EventBus.TriggerEvent(new UIPageInEvent("FTUE_Calibration"));
            EventBus.TriggerEvent(new UIPageInEvent("FTUE_StandingCalibration"));
            #endregion
        }

        /// <summary>
        /// Closing any existing menu before opening a new one keeps a repeated force event from
        /// stacking two menus. Heights already stored in personal data are kept.
        /// </summary>
        public void ForceToCalibrationState(ForceToCalibrationStateEvent eventArg)
        {
            if (calibrationMenuController != null)
            {
                CloseCalibrationMenu();
            }
            OpenCalibrationMenu();
        }

        #region Standing height
        public void OnMeasuringStandingHeight()
        {
            // Overwrites the stored standing height on every call, so the last measurement before
            // confirmation wins.
            var currentHeight = VRMeetingAvatarManager.instance.RecordStandPoseHeight();
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.standingHeight = currentHeight;
        }

        public void OnCalibrateStandingPoseConfirmed()
        {
            #region Telemetry
            EventBus.TriggerEvent(new UIPageOutEvent("FTUE_StandingCalibration"));
            #endregion

            // With sitting disabled, standing confirmation ends calibration; otherwise the menu
            // stays open until the sitting confirm callback fires.
            if (!LanneVoManager.instance.IsEnableSittingPose)
            {
                CloseCalibrationMenu();
                GotoNextState();
            }
            else
            {
                #region Telemetry
                EventBus.TriggerEvent(new UIPageInEvent("FTUE_SittingCalibration"));
                #endregion
            }
        }
        #endregion

        #region Sitting height
        public void OnMeasuringSittingHeight()
        {
            float currentHeight = VRMeetingAvatarManager.instance.RecordSitPoseHeight();
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.sittingHeight = currentHeight;
        }

        public void OnCalibrateSittingPoseConfirmed()
        {
            #region Telemetry
            EventBus.TriggerEvent(new UIPageOutEvent("FTUE_SittingCalibration"));
            #endregion
            // The menu is closed before the state change is requested.
            CloseCalibrationMenu();
            GotoNextState();
        }
        #endregion

        void CloseCalibrationMenu()
        {
            calibrationMenuController.Close();
            // Destroys the whole spawned object, not only the controller component.
            Destroy(calibrationMenuController.gameObject);
            #region Telemetry
            EventBus.TriggerEvent(new UIPageOutEvent("FTUE_Calibration"));
            #endregion
        }

        protected virtual void GotoNextState()
        {
            // Goes to confirmation only when customized avatar data exists and AvatarIndex is -1.
            // Any other combination, such as HasData with index 3, goes to head selection.
            if (VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CustomizedAvatarDataStatus == UserAvatarInfo.AvatarDataStatus.HasData
                && VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex == -1)
            {
                //Welcome back user
                GotoAvatarConfirmState();
            }
            else
            {
                //New User
                GotoAvatarHeadSelectionState();
            }
        }

        public void GotoAvatarConfirmState()
        {
            // The change is requested through the event bus rather than by switching states
            // directly.
            EventBus.TriggerEvent(new StateToChangeEvent(AppStateType.VRMeetingAvatarConfirmationState));
        }

        public void GotoAvatarHeadSelectionState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(AppStateType.VRMeetingAvatarHeadSelectionState));
        }
    }
}
