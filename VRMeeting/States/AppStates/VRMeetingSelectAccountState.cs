/*
 * Decides which account path follows sign-in. On entry, if a current user exists, it gives that
 * user's profile a fresh GUID as its id, hooks the login manager's callbacks, and asks it to log
 * in the Viveport user if the account has not changed. A confirmed login requests the
 * load-personal-resource state and starts the logger. A request to change account requests the
 * Viveport login state. ExitState unhooks the same callbacks and closes the select-account menu.
 */
using System;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.AppEvents;
using VRMeeting.NoneVR;
using CommonComponent;
//using VRMeeting.TelemetryTracker;
using VRMeeting.Multiplayer;
using VRMeeting.Events.UI;
//using VRMeeting.Utilities;
using static CommonComponent.SocialManager;
//using VRMeeting.User;
using VRMeeting.Menu;
using CommonComponent.LogManager;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingSelectAccountState : IState
    {
        private GameObject selectAccountMenu;
        private SelectAccountMenuController selectAccountMenuController;

        public override void EnterState()
        {

            //If previous user is guest, user will not have id
            if (VRMeetingDataManager.instance.UsersData.Me != null)
            {
                Debug.Log("[VRMeetingSelectAccountState][EnterState] Force update userID.");
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id = Guid.NewGuid().ToString();
            }

            EventBus.TriggerEvent(new Events.TelemetryEvents.UIPageInEvent("Select_Login_Acoount"));

            // The callbacks are added before LoginViveportUserIfNotChanged, so a confirmation
            // raised during that call is still caught. The delegate runs in subscription order, so
            // the state change is requested before the logger starts.
            VRMeetingUserLoginManager.instance.ConfirmedLoginCallback += GotoLoadPersonalResourceState;
            VRMeetingUserLoginManager.instance.ConfirmedLoginCallback += EnableLogger;
            VRMeetingUserLoginManager.instance.ChangeLoginAccountCallback += GotoViveportLoginState;

            VRMeetingUserLoginManager.instance.LoginViveportUserIfNotChanged();
        }

        public override void ExitState()
        {
            // Each removal must mirror an addition in EnterState. A handler left attached would
            // fire again on a later login and be added twice on the next entry.
            VRMeetingUserLoginManager.instance.ConfirmedLoginCallback -= GotoLoadPersonalResourceState;
            VRMeetingUserLoginManager.instance.ConfirmedLoginCallback -= EnableLogger;
            VRMeetingUserLoginManager.instance.ChangeLoginAccountCallback -= GotoViveportLoginState;

            VRMeetingUserLoginManager.instance.CloseSelectAccountMenu();
        }

        public override void UpdateState()
        {
        }

        private void GotoViveportLoginState()
        {
            EventBus.TriggerEvent(new Events.AppEvents.StateToChangeEvent(VRMeetingState.VIVEPORT_LOGIN));
        }

        private void EnableLogger()
        {
            LogManager.instance.StartLogger();
            EventBus.TriggerEvent(new LoginSocialCompleteEvent());
        }

        private void GotoLoadPersonalResourceState()
        {
            EventBus.TriggerEvent(new Events.AppEvents.StateToChangeEvent(VRMeetingState.LOAD_PERSONAL_RESOURCE));
        }
    }
}
