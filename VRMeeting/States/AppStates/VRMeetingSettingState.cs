/*
 * Runs first when app settings are prepared. It pins the thread culture, enables the microphone
 * and, if the location choice is still pending, shows a dialog before moving on. Both dialog
 * answers save the choice and then go to the same next state. That state is the device checker
 * when a fast-pass ticket is present and the SSO check otherwise.
 */
using System.Threading;
using System.Globalization;
using VRMeeting.Events.AppEvents;
using VRMeeting.Dialog;
using CommonComponent;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingSettingState : IState
    {
        public override void EnterState()
        {
            // Makes number and date formatting and parsing on this thread independent of the
            // device locale.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            VRMeetingMicrophoneManager.instance.EnableMicrophoneInApplication();

            //if the location permission dialog is not shown, go to next state directly
            if (!ShowLocationPermissionDialog())
            {
                GotoNextState();
            }
        }

        public override void ExitState() { }

        public override void UpdateState() { }

        void OnLocationPermissionAllow()
        {
            UnityEngine.Debug.Log("[VRMeetingSettingState][OnLocationPermissionAllow] Location permission: Allow");
            PDSSettingsUtils.SaveLocation(LocationSettingOption.Allow, true);
            GotoNextState();
        }

        void OnLocationPermissionNever()
        {
            UnityEngine.Debug.Log("[VRMeetingSettingState][OnLocationPermissionNever] Location permission: Never");
            PDSSettingsUtils.SaveLocation(LocationSettingOption.Never, true);
            GotoNextState();
        }

        void GotoNextState()
        {
            // A fast-pass ticket skips the SSO check entirely.
            if (ExtendArgumentUtils.BHasFastPassTicket)
                CommonComponent.EventBus.TriggerEvent(new StateToChangeEvent(State.EState_DeviceChecker_Start));
            else
                CommonComponent.EventBus.TriggerEvent(new StateToChangeEvent(State.EState_CheckSSO));
        }

        bool ShowLocationPermissionDialog()
        {
            // Only asked while the stored choice is Pending; either answer is saved, so later
            // launches go straight through.
            if (PDSSettingsUtils.GetLocation() == LocationSettingOption.Pending)
            {
                if (VRMeetingDialogManager.instance != null)
                {
                    VRMeetingDialogManager.instance.OpenDialog("LocationPermissionDialog",
                        VRMeetingDialogManager.DialogPriority.Info, VRMeetingDialogManager.DialogType.ConfirmCancel,
                        "STRING_SettingsMenu_Privacy_Location", "STRING_MessageMenu_Message_AllowLocation",
                        "STRING_SettingsMenu_Privacy_Location_Allow", "STRING_SettingsMenu_Privacy_Location_Never",
                        OnLocationPermissionAllow, OnLocationPermissionNever);

                    // True means the dialog callbacks, not EnterState, will advance the state.
                    return true;
                }
                else
                {
                    // Without a dialog manager the method returns false, so the flow continues and
                    // the setting stays Pending.
                    UnityEngine.Debug.LogError("[VRMeetingSettingState][EnterState] Should popup location permission dialog but VRMeetingDialogManager not found.");
                }
            }
            return false;
        }
    }
}
