/*
 * Waits for the login manager to confirm a sign-in, then gives the user a fresh random id and
 * moves on to loading personal resources. EnterState defers the login by one frame, and
 * OnLoginConfirm drives the rest. ExitState starts the logger and raises LoginSocialCompleteEvent
 * whenever the state is left, whichever path leads out.
 */
using System;
using System.Collections;
using CommonComponent;
using CommonComponent.LogManager;
using UnityEngine;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.UI;
using VRMeeting.Users;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingCheckAndWaitViveportState : IState
    {
        public override void EnterState()
        {
            Debug.Log("[VRMeetingCheckAndWaitViveportState] Don't invoke Viveport.Api.Init nor check DRM");
            StartCoroutine(LoginUserIfExpiredCoroutine());
        }

        public override void ExitState()
        {
            LogManager.instance.StartLogger();
            EventBus.TriggerEvent(new LoginSocialCompleteEvent());
        }

        public override void UpdateState()
        {
        }

        IEnumerator LoginUserIfExpiredCoroutine()
        {
            // Waiting one frame makes the login start only after EnterState has returned.
            yield return null;
            LoginUserIfExpired();
        }

        void LoginUserIfExpired()
        {
            // Subscribes before the call, so a confirmation raised inside LoginUserIfExpired is
            // still caught.
            VRMeetingUserLoginManager.instance.ConfirmedLoginCallback += OnLoginConfirm;
            VRMeetingUserLoginManager.instance.LoginUserIfExpired();
        }

        void OnLoginConfirm()
        {
            // Unsubscribes first, so a later confirmation does not create user data or change
            // state again.
            VRMeetingUserLoginManager.instance.ConfirmedLoginCallback -= OnLoginConfirm;
            // The user data is created before the state change, so the next state already finds
            // Me.
            CreateSelfUserData();
            GotoNextState();
        }

        void GotoNextState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingState.LOAD_PERSONAL_RESOURCE));
        }

        void CreateSelfUserData()
        {
            Debug.Log("[VRMeetingCheckAndWaitViveportState][CreateSelfUserData][Enter]");
            // A new GUID is made on every confirmed login.
            string randomUserId = System.Guid.NewGuid().ToString();

            // An existing user keeps all of its data except the profile id, which is replaced by
            // the new GUID.
            if (VRMeetingDataManager.instance.UsersData.Me != null)
            {
                // Trick: User might logged off and come back, so the its GUID should also be updated.
                Debug.Log("[VRMeetingCheckAndWaitViveportState][CreateSelfUserData] User data existed before, but user login again, need to generate GUID again.");
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id = randomUserId;
                return;
            }
            Debug.Log($"[VRMeetingCheckAndWaitViveportState][CreateSelfUserData] Randomly generated self user id: {randomUserId}");

            // The tracking type comes from the dominant hand: the right controller when it is
            // dominant, otherwise the left.
            ControllerTrackingType trackingType = VRSystem.instance.RightControllerManager.isDominantHand
                                                ? VRSystem.instance.RightControllerManager.TrackingType()
                                                : VRSystem.instance.LeftControllerManager.TrackingType();

            // Only Tracking6Dof maps to six-degree tracking; every other type counts as 3DoF. For
            // example, a non-dominant right hand with a left controller reporting 3DoF gives
            // Tracking3Dof.
            VRMeetingDataManager.instance.UsersData.AddUser(randomUserId, string.Empty,
                                                            UserStatus.Available, UserRelationship.Myself,
                                                            VRSystem.instance.CurrentHeadSetDevice,
                                                            trackingType == ControllerTrackingType.Tracking6Dof
                                                                            ? UserDeviceTrackingMethod.Tracking6Dof
                                                                            : UserDeviceTrackingMethod.Tracking3Dof);
            Debug.Log("[VRMeetingCheckAndWaitViveportState][CreateSelfUserData][Leave]");
        }
    }
}
