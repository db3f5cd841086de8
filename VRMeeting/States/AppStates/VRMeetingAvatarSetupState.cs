/*
 * Lets the user pick a preset avatar and a cloth colour on a menu spawned at entry. Each pick
 * writes the user's AvatarInfo and rebuilds or recolours the self avatar at the origin. Confirm
 * closes the menu and keeps the avatar for the wait-login state. Back, or a
 * ForceToCalibrationStateEvent, destroys the avatar and returns to calibration. The event listener
 * is added on entry and removed in ExitState, and the menu's four callbacks are added on open and
 * removed on close.
 */
using System.Collections;
using CommonComponent;
using CommonComponent.LogManager;
using UnityEngine;
using LanneVo;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.AppFlow;
using VRMeeting.Menu;
using VRMeeting.Users;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingAvatarSetupState : IState
    {
        private AvatarSelectionMenuController avatarSelectionMenuController = null;
        bool isInSetupState = false;

        public override void EnterState()
        {
            StartCoroutine(EnterAvatarSetupStateCoroutine());
        }
        public override void ExitState()
        {
            isInSetupState = false;
            // ExitState leaves the menu alone; the menu is closed only by confirm, by back or by
            // the forced calibration.
            EventBus.StopListeningEvent<ForceToCalibrationStateEvent>(ForceToCalibrationState);
        }
        public override void UpdateState()
        {

        }
        public void DestroySelfAvatar()
        {
            VRMeetingAvatarManager.instance.DestroySelfAvatar();
        }
        public void OpenAvatarSelectionMenu()
        {
            // The menu is placed 2.827 units from the origin along -z and turned 180 degrees about
            // Y.
            var menuGameObject = GameObject.Instantiate(VRMeetingPrefabManager.instance.MenuPrefabsCategory.avatarSelectionMenuPrefab,
                                                  new Vector3(0, 0, -2.827f), Quaternion.Euler(new Vector3(0, 180, 0)));
            avatarSelectionMenuController = menuGameObject.GetComponent<AvatarSelectionMenuController>();

            // These four subscriptions are undone only in CloseAvatarSelectionMenu, so every open
            // must be paired with a close.
            avatarSelectionMenuController.AvatarSelectedCallback += OnAvatarSelected;
            avatarSelectionMenuController.ConfirmClickedCallback += OnAvatarSelectionConfirmed;
            avatarSelectionMenuController.BackClickedCallback += OnAvatarSelectionBacked;
            avatarSelectionMenuController.ColorPaletteClickedCallback += OnColorSelected;
            avatarSelectionMenuController.Open();
        }

        IEnumerator EnterAvatarSetupStateCoroutine()
        {
            // The listener is added before the menu opens, so a forced calibration can arrive at
            // any point while the state is active.
            EventBus.StartListeningEvent<ForceToCalibrationStateEvent>(ForceToCalibrationState);

            OpenAvatarSelectionMenu();
            // Preselects the avatar index already stored for the user.
            avatarSelectionMenuController.SelectAvatar(VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex);

            yield return null;
            isInSetupState = true;
        }

        void OnColorSelected(Color color)
        {
            // Stored first, so the saved AvatarInfo and the shown avatar carry the same colour.
            VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.ClothColor = color;
            VRMeetingAvatarManager.instance.SetSelfClothColor(color);
            Debug.Log($"Selected avatar color: {color}");
        }

        void OnAvatarSelected(int selectedAvatarIndex)
        {
            VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex = selectedAvatarIndex;
            // With no current avatar data, ?. yields null, which never equals an int, so the data
            // is updated. With data already at index 3 and a pick of 3, the update is skipped.
            if (VRMeetingAvatarCreatorManager.instance.CurrentAvatarData?.ModelData.AvatarIndex != selectedAvatarIndex)
            {
                VRMeetingAvatarCreatorManager.instance.UpdateCurrentAvatarDataByAvatarIndex(selectedAvatarIndex);
            }
            // Every pick creates the self avatar again at the origin with identity rotation.
            VRMeetingAvatarManager.instance.CreateSelfAvatar(selectedAvatarIndex, Vector3.zero, Quaternion.identity, false, false);
        }

        void OnAvatarSelectionBacked()
        {
            // Back removes the preview avatar before returning to calibration.
            DestroySelfAvatar();
            CloseAvatarSelectionMenu();
            GotoCalibrationState();
        }

        void OnAvatarSelectionConfirmed()
        {
            // Confirm keeps the avatar for the next state and closes only the menu.
            CloseAvatarSelectionMenu();
            GotoWaitLoginState();
        }

        void CloseAvatarSelectionMenu()
        {
            avatarSelectionMenuController.AvatarSelectedCallback -= OnAvatarSelected;
            avatarSelectionMenuController.ConfirmClickedCallback -= OnAvatarSelectionConfirmed;
            avatarSelectionMenuController.BackClickedCallback -= OnAvatarSelectionBacked;
            avatarSelectionMenuController.ColorPaletteClickedCallback -= OnColorSelected;
            avatarSelectionMenuController.Close();

            // The field keeps its reference after the destroy; once the destroy has taken effect,
            // Unity's overloaded null check treats it as null.
            Destroy(avatarSelectionMenuController.gameObject);
        }

        public void ForceToCalibrationState(ForceToCalibrationStateEvent eventArg)
        {
            DestroySelfAvatar();
            // Skips closing when the menu has already been closed and destroyed, so the handlers
            // are not removed twice or the object destroyed again.
            if (avatarSelectionMenuController != null)
            {
                CloseAvatarSelectionMenu();
            }

            GotoCalibrationState();
        }

        void GotoWaitLoginState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(AppStateType.VRMeetingWaitLoginBeforeLobbyState));
        }

        void GotoCalibrationState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(AppStateType.VRMeetingCalibrationState));
        }

        bool SafeToRestartVoipMode(bool pauseStatus)
        {
            return isInSetupState && NativeAudioManager.instance != null && 
                    !pauseStatus && !NativeAudioManager.instance.IsVoipMode();
        }
    }
}
