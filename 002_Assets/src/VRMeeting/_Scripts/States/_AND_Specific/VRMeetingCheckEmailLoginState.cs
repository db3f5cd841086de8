using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;

namespace VRMeeting.States.AppStates
{
    /// <summary>
    /// Entered from VRMeetingLoadPersonalResourceState once the account chosen in the select account menu has its
    /// avatar profile, paid type and legal agreement. The sign-in is confirmed: the app goes on to the calibration
    /// data check, as VRMeetingCheckAndWaitViveportState does once a sign-in with mail and password is confirmed.
    /// </summary>
    public class VRMeetingCheckEmailLoginState : IState
    {
        public override void EnterState()
        {
            Debug.Log("[VRMeetingCheckEmailLoginState][EnterState] Signed in: " + VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId);
            GotoNextState();
        }

        public override void ExitState()
        {
        }

        public override void UpdateState()
        {
        }

        private void GotoNextState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(AppStateType.VRMeetingCheckCalibrationDataState));
        }
    }
}
