/*
 * Shows the height menu at a fixed spot in front of the user, prefilled with any saved standing
 * height. On confirm it applies the height to the avatar, stores height and unit in the personal
 * saved data, saves them to the server and moves on. EnterState builds the menu and hooks the
 * confirm callback. The confirm handler first tears the menu down through DestroyMenu, which
 * unhooks that callback, and only then changes state. Subclasses can change IsBackButtonActive and
 * GotoNextState.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.AppEvents;
using VRMeeting.SavedData;
using VRMeeting.UI;
using VRMeeting.Menu;
// using VRMeeting.AvatarSystem;
using VRMeeting.Events.TelemetryEvents;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingHeightInformationState : IState
    {
        /// <summary>
        /// Set in EnterState and used by DestroyMenu, so DestroyMenu needs EnterState to have run
        /// first.
        /// </summary>
        protected HeightInformationMenuController heightInformationMenuController;
        public override void EnterState()
        {
            GameObject menuInstance = Object.Instantiate(VRMeetingPrefabManager.instance.MenuPrefabsCategory.heightInformationMenuPrefab, new Vector3(0.0042f, 1.374f, -2.56f), Quaternion.Euler(new Vector3(0, 180f, 0)));
            heightInformationMenuController = menuInstance.GetComponent<HeightInformationMenuController>();
            heightInformationMenuController.ConfirmButtonCallback += OnConfirmButtonClicked;

            var personalData = VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData;
            
            heightInformationMenuController.SetBackButtonActive(IsBackButtonActive());

            // A height of zero or below means none was saved yet, and the menu opens without a
            // preset value.
            if (personalData.standingHeight > 0)
            {
                heightInformationMenuController.SetUnitAndHeight(personalData.calibrationUnit, personalData.standingHeight);
            }
            heightInformationMenuController.Open();
            // Telemetry
            EventBus.TriggerEvent(new UIPageInEvent("FTUE_HeightInformation"));
        }

        protected virtual bool IsBackButtonActive()
        {
            return false;
        }

        public override void ExitState()
        {
        }

        public override void UpdateState()
        {
        }


        #region Private Methods
        private void OnConfirmButtonClicked(float metricHeight, CalibrationUnit unit)
        {
            DestroyMenu();

            VRMeetingAvatarManager.instance.SetStandHeight(metricHeight);
            
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.standingHeight = metricHeight;
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.calibrationUnit = unit;
            VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer();

            // With the NewLobby launch argument the calibration state wins over GotoNextState, so
            // an override of GotoNextState only takes effect when that argument is absent.
            if (ExtendArgumentUtils.IsContainArgument(ExtendArgument.NewLobby))
            {
                GotoNewLobbyCalibrationState();
                return;
            }
            GotoNextState();
        }

        protected void DestroyMenu()
        {
            heightInformationMenuController.ConfirmButtonCallback -= OnConfirmButtonClicked;
            heightInformationMenuController.Close();
            // Destruction waits 0.01 s, after Close has been called on the still-live object.
            Object.Destroy(heightInformationMenuController.gameObject, 0.01f);
            // Telemetry
            EventBus.TriggerEvent(new UIPageOutEvent("FTUE_HeightInformation"));
        }

        protected virtual void GotoNextState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent((int)State.CHECK_VIVE_VIBE));
        }
        
        private void GotoNewLobbyCalibrationState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent((int)State.NEW_LOBBY_CALIBRATION));
        }
        #endregion
    }
}
