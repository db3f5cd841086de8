/*
 * Shows the first-run pose selection menu and waits for a sit or stand choice before moving the
 * app on. On entry the state spawns the menu, subscribes to its two click callbacks, opens it and
 * reports a page-in event. Either callback sets the HMD height from the avatar manager's matching
 * unscaled value, tears the menu down and then picks the next state. That choice depends first on
 * a launch argument and then on whether the local user already has customized avatar data.
 */
using System;
using CommonComponent;
using Photon.Pun;
using UnityEngine;
// using VRMeeting.Avatar.Avatars;
// using VRMeeting.Avatar.Enumeration;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Menu;
// using VRMeeting.Multiplayer.Errors;
using VRMeeting.Users;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingPoseSelectionState : IState
    {
        /// <summary>
        /// Kept so DestroyMenu can unsubscribe both callbacks from, and destroy, the same menu that
        /// EnterState created.
        /// </summary>
        private PoseSelectionMenuController poseSelectionMenuController;

        public override void EnterState() {
            var poseSelectionMenuObj = Instantiate(
                VRMeetingPrefabManager.instance.MenuPrefabsCategory.poseSelectionMenuPrefab,
                new Vector3(0.0042f, 1.374f, -2.56f),
                Quaternion.Euler(new Vector3(0f, 180f, 0f))
            );
            poseSelectionMenuController = poseSelectionMenuObj.GetComponent<PoseSelectionMenuController>();
            poseSelectionMenuController.OnStandingPoseClickCallback += OnStandPoseClicked;
            poseSelectionMenuController.OnSittingPoseClickCallback += OnSitPoseClicked;
            poseSelectionMenuController.Open();
            EventBus.TriggerEvent(new UIPageInEvent("FTUE_PoseSelection"));
        }

        public override void ExitState() {
        }

        public override void UpdateState() {
        }


        /// <summary>
        /// The height is applied before the menu is destroyed and the state changes, so the next
        /// state already sees the chosen HMD height.
        /// </summary>
        private void OnSitPoseClicked() {
            VRMeetingAvatarManager.instance.HMDHeightAdjuster.SetHMDHeight(VRMeetingAvatarManager.instance.UnscaledSitPoseHmdHeight);
            DestroyMenu();
            GoToNextState();
        }

        private void OnStandPoseClicked() {
            VRMeetingAvatarManager.instance.HMDHeightAdjuster.SetHMDHeight(VRMeetingAvatarManager.instance.UnscaledStandPoseHmdHeight);
            DestroyMenu();
            GoToNextState();
        }

        private void DestroyMenu() {
            // Unsubscribing first means a click that lands during the short destroy delay no
            // longer reaches these handlers; the page-out event below pairs with the page-in
            // raised in EnterState under the same page name.
            poseSelectionMenuController.OnStandingPoseClickCallback -= OnStandPoseClicked;
            poseSelectionMenuController.OnSittingPoseClickCallback -= OnSitPoseClicked;
            poseSelectionMenuController.Close();
            UnityEngine.Object.Destroy(poseSelectionMenuController.gameObject, 0.01f);
            EventBus.TriggerEvent(new UIPageOutEvent("FTUE_PoseSelection"));
        }

        private void GoToNextState()
        {
            // The NewLobby launch argument takes priority: when it is present, the avatar data
            // check below is never reached.
            if (ExtendArgumentUtils.IsContainArgument(ExtendArgument.NewLobby))
            {
                GotoNewLobbyLandingState();
                return;
            }
            // Only a HasData status leads to confirming the saved avatar; any other status sends
            // the user to head selection.
            if (VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CustomizedAvatarDataStatus == UserAvatarInfo.AvatarDataStatus.HasData) {
                GotoAvatarConfirmState();
            } else {
                GotoAvatarHeadSelectionState();
            }
        }

        private void GotoNewLobbyLandingState() => EventBus.TriggerEvent<StateToChangeEvent>(new StateToChangeEvent(51));
        private void GotoAvatarConfirmState() => EventBus.TriggerEvent<StateToChangeEvent>(new StateToChangeEvent(26));
        private void GotoAvatarHeadSelectionState() => EventBus.TriggerEvent<StateToChangeEvent>(new StateToChangeEvent(28));
    }
} // namespace VRMeeting.States.AppStates
