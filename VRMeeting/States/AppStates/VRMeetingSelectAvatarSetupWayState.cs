/*
 * Asks the user how to set up an avatar, then requests the next app state through the event bus.
 * In non-VR mode the menu is skipped and the preset path is taken at once. Otherwise a menu is
 * spawned, its two selection callbacks are subscribed and a page-in event is sent. Either choice
 * raises a state-change event. ExitState unsubscribes, closes and destroys the menu.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Menu;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingSelectAvatarSetupWayState : IState
    {
        /// <summary>
        /// Stays null in non-VR mode because no menu is created, so closing the menu then does
        /// nothing.
        /// </summary>
        private AvatarSetupWayMenuController avatarSetupWayMenuController = null;

        public override void EnterState()
        {
            //Under none vr mode, select preset avatar.
            if (VRSystem.instance.IsNonVRMode)
            {
                OnPresetAvatarSelected();
                // Returning here keeps the menu from being created in non-VR mode.
                return;
            }

            OpenAvatarSetupWayMenu();
        }

        public override void ExitState()
        {
            CloseAvatarSetupWayMenu();
        }

        public override void UpdateState()
        {
            //empty
        }

        private void OpenAvatarSetupWayMenu()
        {            
            // Places the menu at a fixed position, turned 180 degrees about the vertical axis.
            GameObject menuPrefabInstance = GameObject.Instantiate(
                VRMeetingPrefabManager.instance.CommonPrefab.TBDPrefabsCategory.avatarSetupWayMenuPrefab,
                new Vector3(0f, 0f, -2.827f),
                Quaternion.Euler(180 * Vector3.up));
            avatarSetupWayMenuController = menuPrefabInstance.GetComponent<AvatarSetupWayMenuController>();
            avatarSetupWayMenuController.CustomAvatarSelectedCallback += OnCustomAvatarSelected;
            avatarSetupWayMenuController.PresetAvatarSelectedCallback += OnPresetAvatarSelected;
            avatarSetupWayMenuController.Open(null);

            EventBus.TriggerEvent(new UIPageInEvent("FTUE_AvatarSetupWay"));
        }

        private void CloseAvatarSetupWayMenu()
        {
            // A Unity object tests false when it is null or already destroyed, so the close steps
            // and the page-out event run only for a live menu.
            if (avatarSetupWayMenuController)
            {
                // Unsubscribes before destroying, so the destroyed controller keeps no handlers
                // pointing at this state.
                avatarSetupWayMenuController.CustomAvatarSelectedCallback -= OnCustomAvatarSelected;
                avatarSetupWayMenuController.PresetAvatarSelectedCallback -= OnPresetAvatarSelected;
                avatarSetupWayMenuController.Close(null);
                GameObject.Destroy(avatarSetupWayMenuController.gameObject);

                EventBus.TriggerEvent(new UIPageOutEvent("FTUE_AvatarSetupWay"));
            }
        }

        //Select custom avatar. 
        private void OnCustomAvatarSelected()
        {
            Debug.Log("[VRMeetingSelectAvatarSetupWayState::OnCustomAvatarClicked]");
            // Sets the index to -1 and makes the customized avatar data the current one before the
            // avatar-code state is requested.
            VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex = -1;
            VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData = VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CustomizedAvatarData;
            GotoWaitForEnterAvatarCodeState();
        }

        //Select preset avatar.
        private void OnPresetAvatarSelected()
        {
            Debug.LogError("[VRMeetingSelectAvatarSetupWayState::OnPresetAvatarClicked] The function is empty!!!");
            GotoCheckCalibrationDataState();
        }

        private void GotoWaitForEnterAvatarCodeState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(AppState.WaitForEnterAvatarCodeState));
        }

        private void GotoCheckCalibrationDataState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(AppState.CheckCalibrationDataState));
        }
    }
}
