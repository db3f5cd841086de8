/*
 * Keeps no state: it logs the signed-in account id of Me and hands straight on to the calibration
 * data check, while ExitState and UpdateState do nothing.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;

namespace VRMeeting.States.AppStates
{
    /// <summary>
    /// Entered from VRMeetingLoadPersonalResourceState once the signed-in account (chosen in the select account menu,
    /// or signed in with mail and password) has its avatar profile, paid type and legal agreement. The sign-in is
    /// confirmed: the app goes on to the calibration data check.
    /// </summary>
    public class VRMeetingCheckEmailLoginState : IState
    {
        public override void EnterState()
        {
            // Me must already be set on entry, because its profile is read for this log line.
            Debug.Log("[VRMeetingCheckEmailLoginState][EnterState] Signed in: " + VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId);
            // The state change is raised during EnterState, so this state is left as soon as it is
            // entered.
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
