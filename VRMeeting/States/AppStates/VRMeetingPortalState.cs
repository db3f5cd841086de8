/*
 * Implements an app state that, on entry, immediately requests a switch to another state through
 * the event bus, so it has no per-frame work and nothing to clean up on exit. Its private helpers
 * do four jobs: spawn the portal menu facing back toward the origin, create and destroy a
 * teleporter object kept in one field, judge from saved progress and settings whether the user is
 * returning, and show or remove the teleport hint on both controllers' touch pads.
 */
using CommonComponent;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.UI;
//using VRMeeting.Setting;
using VRMeeting.Users;
//using VRMeeting.Environment;
using VRMeeting.Events;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Teleport;
using VRMeeting.Tutorial;
namespace VRMeeting.States.AppStates {
    public class VRMeetingPortalState: IState {
        /// <summary>
        /// Set by EnableTeleport and destroyed by DisableTeleport; each EnableTeleport call
        /// replaces the reference with a new object.
        /// </summary>
        private GameObject teleporterObject;

        public override void EnterState() {
            GotoServerConnectionState();
        }
        public override void ExitState() {
        }

        public override void UpdateState() {
        }

        private void OpenPortalMenu() {
            Instantiate(
                           VRMeetingPrefabManager.instance.MenuPrefabsCategory.portalMenuPrefab,
                           new Vector3(0, 0, -2.827f),
                           Quaternion.Euler(new Vector3(0, 180, 0))
                       );
        }

        private void EnableTeleport() {
            teleporterObject = new GameObject("Teleporter");
            teleporterObject.AddComponent<Teleporter>();
        }

        private void DisableTeleport() {
            Destroy(teleporterObject);
        }

        /// <summary>
        /// True only when the lobby login page was already reached and neither always-show-tutorial
        /// nor demo mode is set; for example, saved progress with demo mode on gives false.
        /// </summary>
        private bool IsSecondTimeUser() {
            return VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressLobbyLoginPage &&
            !VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.alwaysShowTutorial &&
            !VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.demoMode;
        }

        private void ShowCalloutHint() {
            string teleportHintText = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_CallOutHint_Teleport");

            // left controller touch pad hint
            VRSystem.instance.LeftControllerManager.InitControllerCalloutHint<VrMeetingControllerCalloutHint>(true);
            VRSystem.instance.LeftControllerManager.CalloutHint.ShowCalloutHint(ButtonId.TOUCH_PAD, teleportHintText);

            // right controller touch pad hint
            VRSystem.instance.RightControllerManager.InitControllerCalloutHint<VrMeetingControllerCalloutHint>(true);
            VRSystem.instance.RightControllerManager.CalloutHint.ShowCalloutHint(ButtonId.TOUCH_PAD, teleportHintText);
        }

        private void HideCalloutHint() {
            VRSystem.instance.LeftControllerManager.CalloutHint.DestroyCalloutHint(ButtonId.TOUCH_PAD);
            VRSystem.instance.RightControllerManager.CalloutHint.DestroyCalloutHint(ButtonId.TOUCH_PAD);
        }

        private void GotoServerConnectionState() {
            EventBus.TriggerEvent(new StateToChangeEvent(33));
        }
    }
} // namespace VRMeeting.States.AppStates
