/*
 * Runs a stepped setup-instruction menu that asks the user to check cloud storage access before
 * onboarding continues. Step 1 wires the menu's check button to step 2. Step 2 wires the skip and
 * check-again buttons and sends a cloud-storage-access request for the user's Viveport ID. The
 * request's result and error callbacks update the menu's status icons, and on success a timed
 * coroutine shows step 3. EnterState, the skip button and the end of the success sequence all hand
 * off to CheckAvatarDataAndGoToNextState, and ExitState closes and destroys the menu.
 */
using System.Collections;
using VRMeeting.Menu;
using VRMeeting.Session;
using VRMeeting.Events.AppFlow;
using VRMeeting.Events.TelemetryEvents;
// using VRMeeting.Helper;
using VRMeeting.Events.AppEvents;
using CommonComponent;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingSetupInstructionState : IState
    {
        private bool cloudAccessed = false;
        private SetupInstructionMenuController setupInstructionMenuController;
        private IEnumerator requestCoroutine;

        /// <summary>
        /// Set to true by CheckAndPlayStep2VO the first time a check fails or errors, and never
        /// cleared in this class, so it records whether any failed check has happened since the
        /// state was created.
        /// </summary>
        private bool step2VOplayed = false;

        public override void EnterState()
        {
            CheckAvatarDataAndGoToNextState();
        }

        public override void ExitState()
        {
            if (requestCoroutine != null)
            {
                StopCoroutine(requestCoroutine);
                requestCoroutine = null;
            }

            // The page-out event is raised only when a menu controller exists, so leaving the
            // state without a menu sends no UI page event.
            if (setupInstructionMenuController != null)
            {
                setupInstructionMenuController.Close();
                UnityEngine.GameObject.Destroy(setupInstructionMenuController.gameObject);
                EventBus.TriggerEvent(new UIPageOutEvent("FTUE_SetupInstruction"));
            }
        }

        public override void UpdateState() { }

        public void OnCheckAgainClicked()
        {
            SendRequest();
        }

        public void OnSkipClicked()
        {
            CheckAvatarDataAndGoToNextState();
        }

        public void OnCheckClicked()
        {
            ShowStep2();
        }

        /// <summary>
        /// True in non-VR mode regardless of saved data; otherwise true only when the saved
        /// lobby-login progress flag is set and demo mode is off.
        /// </summary>
        private bool IsStu()
        {
            if(VRSystem.instance.IsNonVRMode)
            {
                return true;
            }

            return VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressLobbyLoginPage && !VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.demoMode;
        }

        private void SendRequest()
        {
            VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();

            RetrievePersonalInfoInputData inputData = new RetrievePersonalInfoInputData();
            inputData.viveportId = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId;

            UnityEngine.Debug.Log("[VRMeetingSetupInstructionState::EnterStateCoroutine] Send request");

            // The menu shows its checking status first, and one of the two callbacks below later
            // replaces it with a tick, a cross or a network-error mark.
            setupInstructionMenuController.SetCheckingStatus();

            //send request
            webServiceHelper.CheckCloudStorageAccessRequest(inputData, OnCheckCloudStorageAccessRequest, OnCheckCloudStorageAccessErrorString);
        }

        void ShowStep1()
        {
            setupInstructionMenuController.SetToStep1();
            // Pressing the check button on step 1 moves the menu to step 2.
            setupInstructionMenuController.CheckCallback += OnCheckClicked;
        }

        void ShowStep2()
        {
            setupInstructionMenuController.SetToStep2();
            setupInstructionMenuController.SkipCallback += OnSkipClicked;
            setupInstructionMenuController.CheckAgainCallback += OnCheckAgainClicked;
            // Step 2 sends the access check as soon as it is shown, and check-again resends the
            // same request.
            SendRequest();
        }

        IEnumerator ShowStep3AndGoToNextState()
        {
            // The success sequence takes 4.5 seconds: tick mark and completion sound, 2 s pause,
            // step 3 screen, 2.5 s pause, then the hand-off.
            setupInstructionMenuController.SetAccessedCloudTrueStatus();
            EventBus.TriggerEvent(new PlayCompletionSoundEvent());
            yield return new UnityEngine.WaitForSeconds(2f);

            setupInstructionMenuController.SetToStep3();

            yield return new UnityEngine.WaitForSeconds(2.5f);

            CheckAvatarDataAndGoToNextState();
        }

        /// <summary>
        /// Both callbacks return early when the menu controller is null, so a reply that arrives
        /// after ExitState has destroyed the menu changes nothing.
        /// </summary>
        void OnCheckCloudStorageAccessRequest(bool ok)
        {
            //check if ui is already destory
            if (setupInstructionMenuController == null)
            {
                return;
            }

            //noted that if the accessed is true, we should still check avatar data.
            if (ok)
            {
                //show v mark
                StartCoroutine(ShowStep3AndGoToNextState());
                return;
            }
            else
            {
                // A false reply keeps the user on step 2 with a cross mark, where they can check
                // again or skip.
                CheckAndPlayStep2VO();
                // show x mark
                setupInstructionMenuController.SetAccessedCloudFalseStatus();
            }
        }

        void OnCheckCloudStorageAccessErrorString(string message)
        {
            //check if ui is already destory
            if (setupInstructionMenuController == null)
            {
                return;
            }

            // A transport failure is shown with its own network-error mark rather than the
            // access-denied cross, and the message is logged.
            CheckAndPlayStep2VO();
            // show x mark
            setupInstructionMenuController.SetAccessedCloudNetworkErrorStatus();

            UnityEngine.Debug.LogError("[VRMeetingSetupInstructionState::EnterStateCoroutine] Request CloudStorageAccess failed:" + message);
        }

        void CheckAndPlayStep2VO()
        {
            if (!step2VOplayed)
            {
                step2VOplayed = true;
            }
        }

        private void CheckAvatarDataAndGoToNextState()
        {
            UnityEngine.Debug.LogError("[VRMeetingSetupInstructionState::CheckAvatarDataAndGoToNextState] The function is empty!!!");
        }

        void GotoSelectAvatarSetupWayState()
        {
            // Both Goto methods request a state change by raising StateToChangeEvent on the
            // EventBus rather than switching states directly.
            EventBus.TriggerEvent(new StateToChangeEvent(State.EState_SelectAvatarSetupWay));
        }

        void GotoCheckCalibrationDataState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(State.EState_CheckCalibrationData));
        }

    }
}
