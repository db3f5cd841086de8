/*
 * Runs the avatar outfit step of the new lobby flow as an IState. On entry it spawns a mirror and
 * the outfit menu in the same pose and subscribes to the menu's callbacks. Picking an outfit
 * writes new upper and lower body style IDs into the local user's avatar data. Every other
 * callback closes the menu and unsubscribes before raising a StateToChangeEvent on the EventBus,
 * so ExitState only has to remove the mirror and clear the setup flag. In non-VR mode the step
 * confirms itself at once.
 */
using CommonComponent;
using VRMeeting.Menu;
using VRMeeting.Events;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.TelemetryEvents;
using UnityEngine;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingNewLobbyAvatarOutfitSelectionState : IState
    {
        /// <summary>
        /// Nine upper body style IDs for the male set, in this fixed order; upperbody_male_id_0
        /// appears at positions 2, 5 and 8.
        /// </summary>
        public string[] maleUpperBodyId =
        {
            "upperbody_male_id_4",
            "upperbody_male_id_3",
            "upperbody_male_id_0",
            "upperbody_male_id_6",
            "upperbody_male_id_5",
            "upperbody_male_id_0",
            "upperbody_male_id_2",
            "upperbody_male_id_1",
            "upperbody_male_id_0"
        };

        /// <summary>
        /// Nine upper body style IDs for the female set, laid out like the male array, with
        /// upperbody_female_id_0 at positions 2, 5 and 8.
        /// </summary>
        public string[] femaleUpperBodyId =
        {
            "upperbody_female_id_6",
            "upperbody_female_id_5",
            "upperbody_female_id_0",
            "upperbody_female_id_4",
            "upperbody_female_id_3",
            "upperbody_female_id_0",
            "upperbody_female_id_2",
            "upperbody_female_id_1",
            "upperbody_female_id_0"
        };

        /// <summary>
        /// Six lower body style IDs for the male set, each appearing once.
        /// </summary>
        public string[] maleLowerBodyId =
        {
            "lowerbody_male_id_1",
            "lowerbody_male_id_2",
            "lowerbody_male_id_0",
            "lowerbody_male_id_4",
            "lowerbody_male_id_5",
            "lowerbody_male_id_3",
        };

        public string[] femaleLowerBodyId =
        {
            "lowerbody_female_id_1",
            "lowerbody_female_id_2",
            "lowerbody_female_id_0",
            "lowerbody_female_id_4",
            "lowerbody_female_id_5",
            "lowerbody_female_id_3",
        };

        /// <summary>
        /// Set by OpenAvatarOutfitSelectionMenu and used by CloseAvatarOutfitSelectionMenu and the
        /// highlight and gender helpers, so the menu must be opened before any of them run.
        /// </summary>
        AvatarOutfitSelectionMenuController avatarOutfitSelectionMenuController;
        GameObject mirror;
        /// <summary>
        /// True between EnterState and ExitState; SafeToRestartVoipMode reads it.
        /// </summary>
        bool isInSetupState;

        /// <summary>
        /// The mirror and menu are opened before the non-VR shortcut runs, because OnConfirmClicked
        /// closes the menu through avatarOutfitSelectionMenuController and needs it to exist.
        /// </summary>
        public override void EnterState()
        {
            isInSetupState = true;

            OpenMirror();
            OpenAvatarOutfitSelectionMenu();

            if (VRSystem.instance.IsNonVRMode)
            {
                OnConfirmClicked();
            }
        }

        /// <summary>
        /// The menu is not closed here: each handler that raises a state change closes it first.
        /// </summary>
        public override void ExitState()
        {
            isInSetupState = false;

            CloseMirror();
        }

        public override void UpdateState()
        {
        }

        /// <summary>
        /// Spawns the mirror at z = -2.827, turned 180 degrees about Y, which is the same pose as
        /// the menu, and keeps the instance so CloseMirror can destroy it.
        /// </summary>
        private void OpenMirror()
        {
            GameObject mirrorPrefab = VRMeetingPrefabManager.instance.MenuPrefabsCategory.avatarMirrorPrefab;
            mirror = MonoBehaviour.Instantiate(mirrorPrefab, new Vector3((0f), (0f), -2.827f), Quaternion.Euler(new Vector3(0, 180f, 0)));
        }

        private void CloseMirror()
        {
            // Unity's null check also returns true for an object that is already destroyed, so
            // calling this twice is harmless.
            if (mirror != null)
                MonoBehaviour.Destroy(mirror);
        }

        private void OpenAvatarOutfitSelectionMenu()
        {
            // The menu shares the mirror's pose: position (0, 0, -2.827), rotated 180 degrees
            // about Y.
            GameObject avatarOutfitSelectionMenu = MonoBehaviour.Instantiate<GameObject>(VRMeetingPrefabManager.instance.MenuPrefabsCategory.avatarOutfitSelectionMenuPrefab, new Vector3(0f, 0f, -2.827f), Quaternion.Euler(new Vector3(0, 180f, 0)));
            avatarOutfitSelectionMenuController = avatarOutfitSelectionMenu.GetComponent<AvatarOutfitSelectionMenuController>();
            avatarOutfitSelectionMenuController.OutfitSelectedCallback += OnOutfitSelected;
            avatarOutfitSelectionMenuController.ConfirmClickedCallback += OnConfirmClicked;
            // Both branches attach OnCustomAvatarClicked, so whatever IsStu returns, Back leads to
            // the avatar code state.
            if (IsStu())
            {
                avatarOutfitSelectionMenuController.BackClickedCallback += OnCustomAvatarClicked;
            }
            else
            {
                avatarOutfitSelectionMenuController.BackClickedCallback += OnCustomAvatarClicked;
            }

            avatarOutfitSelectionMenuController.AvatarColorSelectedCallback += OnAvatarColorSelected;
            avatarOutfitSelectionMenuController.AvatarHeadSelectedCallback += OnAvatarHeadSelected;
            avatarOutfitSelectionMenuController.Open();
            // The page-in event uses the same page name as the page-out event raised in
            // CloseAvatarOutfitSelectionMenu, so the two calls form a pair.
            EventBus.TriggerEvent(new UIPageInEvent("FTUE_OutfitSelection"));

            // Gender filtering and button highlighting read the user's current avatar data, so the
            // menu opens with the current outfit already marked.
            ShowCorrespondingOutfit();
            HighlightCorrespondingButton();
        }

        /// <summary>
        /// Unsubscribes exactly the handlers that OpenAvatarOutfitSelectionMenu added, including
        /// the same IsStu branch, then closes and destroys the menu object.
        /// </summary>
        private void CloseAvatarOutfitSelectionMenu()
        {
            avatarOutfitSelectionMenuController.OutfitSelectedCallback -= OnOutfitSelected;
            avatarOutfitSelectionMenuController.ConfirmClickedCallback -= OnConfirmClicked;

            if (IsStu())
            {
                avatarOutfitSelectionMenuController.BackClickedCallback -= OnCustomAvatarClicked;
            }
            else
            {
                avatarOutfitSelectionMenuController.BackClickedCallback -= OnCustomAvatarClicked;
            }

            avatarOutfitSelectionMenuController.AvatarColorSelectedCallback -= OnAvatarColorSelected;
            avatarOutfitSelectionMenuController.AvatarHeadSelectedCallback -= OnAvatarHeadSelected;
            avatarOutfitSelectionMenuController.Close();
            MonoBehaviour.Destroy(avatarOutfitSelectionMenuController.gameObject);
            EventBus.TriggerEvent(new UIPageOutEvent("FTUE_OutfitSelection"));
        }

        private void ShowCorrespondingOutfit()
        {
            // Gender 1 hides the female options and gender 0 hides the male options. Any other
            // value leaves both sets visible.
            int avatarGender = VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData.gender;

            switch (avatarGender)
            {
                case 1:
                    avatarOutfitSelectionMenuController.HideFemaleOptions();
                    break;
                case 0:
                    avatarOutfitSelectionMenuController.HideMaleOptions();
                    break;
            }
        }

        /// <summary>
        /// Each outfit type's male and female variants fall through to the same menu button. For
        /// example, FemaleShirt selects SelectableOutfitType.Shirt. A style the utility does not
        /// map to one of these eight types leaves no button selected.
        /// </summary>
        private void HighlightCorrespondingButton()
        {
            string currenttUpperbodyStyle = VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData.upperBodyStyle;
            switch (AvatarOutfitUtils.GetCorrespondingOutfitType(currenttUpperbodyStyle))
            {
                case AvatarOutfitUtils.OutfitType.MaleBlazerWithTie:

                case AvatarOutfitUtils.OutfitType.FemaleBlazerWithTie:
                    avatarOutfitSelectionMenuController.SelectOnOutfitButton(AvatarOutfitSelectionMenuController.SelectableOutfitType.BlazerWithTie);
                    break;

                case AvatarOutfitUtils.OutfitType.MaleBlazerWithoutTie:

                case AvatarOutfitUtils.OutfitType.FemaleBlazerWithoutTie:
                    avatarOutfitSelectionMenuController.SelectOnOutfitButton(AvatarOutfitSelectionMenuController.SelectableOutfitType.BlazerWithoutTie);
                    break;

                case AvatarOutfitUtils.OutfitType.MaleShirt:

                case AvatarOutfitUtils.OutfitType.FemaleShirt:
                    avatarOutfitSelectionMenuController.SelectOnOutfitButton(AvatarOutfitSelectionMenuController.SelectableOutfitType.Shirt);
                    break;

                case AvatarOutfitUtils.OutfitType.MaleCasual:

                case AvatarOutfitUtils.OutfitType.FemaleCasual:
                    avatarOutfitSelectionMenuController.SelectOnOutfitButton(AvatarOutfitSelectionMenuController.SelectableOutfitType.Casual);
                    break;
            }
        }

        /// <summary>
        /// Turns the chosen button into style IDs for the current gender. Gender 1 uses the Male
        /// outfit types and gender 0 uses the Female ones. The current lower body ID is passed in
        /// so GetCorrespondingOutfitIds can return a matching pair through its out parameters.
        /// </summary>
        private void OnOutfitSelected(AvatarOutfitSelectionMenuController.SelectableOutfitType outfitType)
        {
            string currentLowerbodyId = VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData.lowerBodyStyle;
            // Both IDs start empty, so an unmatched gender or outfit type leaves them empty and
            // ends in the error branch below.
            string expectedUpperbodyId = string.Empty;
            string expectedLowerbodyId = string.Empty;
            int avatarGender = VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData.gender;
            switch (avatarGender)
            {
                case 1:
                    switch (outfitType)
                    {
                        case AvatarOutfitSelectionMenuController.SelectableOutfitType.BlazerWithTie:
                            AvatarOutfitUtils.GetCorrespondingOutfitIds(currentLowerbodyId, AvatarOutfitUtils.OutfitType.MaleBlazerWithTie, out expectedUpperbodyId, out expectedLowerbodyId);
                            break;

                        case AvatarOutfitSelectionMenuController.SelectableOutfitType.BlazerWithoutTie:
                            AvatarOutfitUtils.GetCorrespondingOutfitIds(currentLowerbodyId, AvatarOutfitUtils.OutfitType.MaleBlazerWithoutTie, out expectedUpperbodyId, out expectedLowerbodyId);
                            break;

                        case AvatarOutfitSelectionMenuController.SelectableOutfitType.Shirt:
                            AvatarOutfitUtils.GetCorrespondingOutfitIds(currentLowerbodyId, AvatarOutfitUtils.OutfitType.MaleShirt, out expectedUpperbodyId, out expectedLowerbodyId);
                            break;

                        case AvatarOutfitSelectionMenuController.SelectableOutfitType.Casual:
                            AvatarOutfitUtils.GetCorrespondingOutfitIds(currentLowerbodyId, AvatarOutfitUtils.OutfitType.MaleCasual, out expectedUpperbodyId, out expectedLowerbodyId);
                            break;
                    }

                    break;

                case 0:
                    switch (outfitType)
                    {
                        case AvatarOutfitSelectionMenuController.SelectableOutfitType.BlazerWithTie:
                            AvatarOutfitUtils.GetCorrespondingOutfitIds(currentLowerbodyId, AvatarOutfitUtils.OutfitType.FemaleBlazerWithTie, out expectedUpperbodyId, out expectedLowerbodyId);
                            break;

                        case AvatarOutfitSelectionMenuController.SelectableOutfitType.BlazerWithoutTie:
                            AvatarOutfitUtils.GetCorrespondingOutfitIds(currentLowerbodyId, AvatarOutfitUtils.OutfitType.FemaleBlazerWithoutTie, out expectedUpperbodyId, out expectedLowerbodyId);
                            break;

                        case AvatarOutfitSelectionMenuController.SelectableOutfitType.Shirt:
                            AvatarOutfitUtils.GetCorrespondingOutfitIds(currentLowerbodyId, AvatarOutfitUtils.OutfitType.FemaleShirt, out expectedUpperbodyId, out expectedLowerbodyId);
                            break;

                        case AvatarOutfitSelectionMenuController.SelectableOutfitType.Casual:
                            AvatarOutfitUtils.GetCorrespondingOutfitIds(currentLowerbodyId, AvatarOutfitUtils.OutfitType.FemaleCasual, out expectedUpperbodyId, out expectedLowerbodyId);
                            break;
                    }

                    break;
            }

            // Nothing is written unless both IDs were found, so the avatar never gets a new upper
            // body paired with a missing lower body.
            if (string.IsNullOrEmpty(expectedUpperbodyId) || string.IsNullOrEmpty(expectedLowerbodyId))
            {
                Debug.LogError($"[VRMeetingAvatarOutfitSelectionState::OnOutfitSelected] Can't find corresponding upperbody and lowerbody IDs. currentLowerbodyId: {currentLowerbodyId}");
                return;
            }

            // Upper body is stored first, then lower body; this handler changes only data and
            // leaves the menu open for further choices.
            VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.SetCurrentUsedUpperBodyStyle(expectedUpperbodyId);
            VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.SetCurrentUsedLowerBodyStyle(expectedLowerbodyId);
        }

        /// <summary>
        /// The menu is closed before the state change is raised, so its handlers are removed before
        /// the next state starts.
        /// </summary>
        private void OnAvatarColorSelected()
        {
            CloseAvatarOutfitSelectionMenu();
            GotoNewLobbyAvatarColorSelectionState();
        }

        private void OnAvatarHeadSelected()
        {
            CloseAvatarOutfitSelectionMenu();
            GotoNewLobbyAvatarHeadSelectionState();
        }

        /// <summary>
        /// If WaitLoginState was visited earlier in this run, the flow returns there. Otherwise it
        /// goes to the lobby landing state.
        /// </summary>
        private void OnConfirmClicked()
        {
            CloseAvatarOutfitSelectionMenu();
            if (VRMeetingAppFlowSupportingData.IsStateVisited(VRMeetingStateEnum.WaitLoginState))
            {
                GotoWaitLoginState();
                return;
            }
            GotoNewLobbyLandingState();
        }

        /// <summary>
        /// The self avatar is destroyed first, then the menu is closed, then the avatar code state
        /// is requested.
        /// </summary>
        private void OnCustomAvatarClicked()
        {
            DestroySelfAvatar();
            CloseAvatarOutfitSelectionMenu();
            GotoNewLobbyWaitForEnterAvatarCodeState();
        }

        /// <summary>
        /// Follows the same routing as OnConfirmClicked: back to WaitLoginState if it was visited,
        /// otherwise to the landing state.
        /// </summary>
        private void OnBackClicked()
        {
            CloseAvatarOutfitSelectionMenu();
            if (VRMeetingAppFlowSupportingData.IsStateVisited(VRMeetingStateEnum.WaitLoginState))
            {
                GotoWaitLoginState();
                return;
            }
            GotoNewLobbyLandingState();
        }

        private void DestroySelfAvatar()
        {
            VRMeetingAvatarManager.instance.DestroySelfAvatar();
        }

        /// <summary>
        /// Each Goto helper only raises a StateToChangeEvent with a target state; whatever handles
        /// that event performs the switch.
        /// </summary>
        private void GotoNewLobbyLandingState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyLandingState));
        }

        private void GotoNewLobbyWaitForEnterAvatarCodeState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyWaitForEnterAvatarCodeState));
        }

        private void GotoNewLobbyAvatarHeadSelectionState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyAvatarHeadSelectionState));
        }

        private void GotoNewLobbyAvatarColorSelectionState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyAvatarColorSelectionState));
        }

        private void GotoWaitLoginState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.WaitLoginState));
        }

        /// <summary>
        /// True only when the saved progressLobbyLoginPage flag is set and demoMode is off. Open
        /// and close call it in the same way so their callback wiring matches.
        /// </summary>
        bool IsStu()
        {
            return VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressLobbyLoginPage && !VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.demoMode;
        }

        /// <summary>
        /// True only while this state is active, NativeAudioManager exists, pauseStatus is false,
        /// and VoIP mode is not already on. For example, it returns false with isInSetupState true
        /// and pauseStatus true.
        /// </summary>
        private bool SafeToRestartVoipMode(bool pauseStatus)
        {
            return isInSetupState && NativeAudioManager.instance != null && !pauseStatus && !NativeAudioManager.instance.IsVoipMode();
        }
    }
}
