/*
 * Prepares the shared runtime. EnterState selects the AWS production login server and applies the
 * system language. It starts the whole-app audio load, queues lobby and common prefab loads, and
 * puts both controller models on the MirrorCameraIgnore layer. When the audio load completes, a
 * coroutine creates the local user if none exists, loads avatar data in sequence, and clears
 * outdated avatar binaries. It then moves to the viewer-mode scene load or the indoor lobby.
 */
using LanneVo;
using LanneVo.MachineLearning;
using System.Collections;
using UnityEngine;
using CommonComponent;
using System.Collections.Generic;
using VRMeeting.Events.AppEvents;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingLoadCommonResourceState : IState
    {
        public override void EnterState()
        {
            Debug.LogFormat("[VRMeetingLoadCommonResourceState:EnterState] AwsPrdServer");
            ManagerComponent<WebRequestManager>.Instance.SelectLoginServerUrl(WebRequestManager.LoginServerLocation.AwsPrdServer);

            SetLanguageAsSystem();

            // Set Event
            VRMeetingAudioLoader.instance.LoadWholeAppAudio(
                delegate ()
                {
                    // Resource loading and the state change wait for the audio load callback,
                    // while the prefab loads below start right away.
                    StartCoroutine(LoadResourceCoroutine());
                }
            );

            VRMeetingPrefabManager.instance.LoadLobbyPrefab();
            VRMeetingPrefabManager.instance.LoadCommonPrefab();

            //~~To change layer simulate mirror camera culling~~
            //因為需要配合 Layer and Culling Mask 設定
            VRSystem.instance.LeftControllerManager.SetControllerModelLayerMask("MirrorCameraIgnore");
            VRSystem.instance.RightControllerManager.SetControllerModelLayerMask("MirrorCameraIgnore");
        }

        public override void UpdateState()
        {
        }

        public override void ExitState()
        {
        }

        IEnumerator LoadResourceCoroutine()
        {
            CreateSelfUserData();

            // Yielded so the model table, animation data and avatar rebuild data load one after
            // another before outdated binaries are cleaned up.
            yield return LoadAvatarResourceCoroutine();

            VRMeetingAvatarDataUtils.CleanUpOutdatedBinaryData();

            yield return null;

            GotoNextState();
        }

        IEnumerator WaitControllerTypeReadyCoroutine()
        {
            // Waits frame by frame until both controllers report a tracking type other than
            // NotDefined.
            while (VRSystem.instance.LeftControllerManager.TrackingType() == ControllerTrackingType.NotDefined
                || VRSystem.instance.RightControllerManager.TrackingType() == ControllerTrackingType.NotDefined)
            {
                yield return null;
            }
        }

        IEnumerator LoadAvatarResourceCoroutine()
        {
            yield return ModelIOUtils.ReadValuesFromResourceAsync(null, "Models/SingleHand7DimTo3DimModel_LutValue");
            yield return LanneVoManager.instance.LoadAnimationDataAsync();
            yield return AvatarRebuildUtils.LoadDataAsync();
        }

        void CreateSelfUserData()
        {
            // Get Controller Type
            if (VRMeetingDataManager.instance.UsersData.Me != null) { return; }

            string randomlyGeneratedUserId = "";
            Debug.Log("[VRMeetingLoadCommonResourceState::CreateSelfUserData] Randomly generated self user id: " + randomlyGeneratedUserId);
            // The tracking type comes from the dominant hand's controller. Only Tracking6Dof maps
            // to HandController; any other type, including NotDefined, maps to Simulation.
            var controllerTrackingType = VRSystem.instance.RightControllerManager.isDominantHand ?
                VRSystem.instance.RightControllerManager.TrackingType() : VRSystem.instance.LeftControllerManager.TrackingType();

            VRMeeting.Users.UserDeviceTrackingMethod method;
            if (controllerTrackingType == ControllerTrackingType.Tracking6Dof)
            { method = VRMeeting.Users.UserDeviceTrackingMethod.HandController; }
            else { method = VRMeeting.Users.UserDeviceTrackingMethod.Simulation; }

            VRMeetingDataManager.instance.UsersData.AddUser(
                randomlyGeneratedUserId,
                string.Empty,
                VRMeeting.Users.UserStatus.Available,
                VRMeeting.Users.UserRelationship.Myself,
                VRSystem.instance.CurrentHeadSetDevice,
                method,
                AvatarPoseState.Editing,
                null
            );
        }

        void GotoNextState()
        {
            // Viewer mode skips the SetNonVRMode call and the lobby.
            if (ExtendArgumentUtils.IsContainArgument(ExtendArgument.ViewerMode))
            {
                EventBus.TriggerEvent(new StateToChangeEvent((int)VRMeetingStateEnum.VRMeetingLoadOnlineViewerModeSceneState));
                return;
            }

            VRSystem.instance.SetNonVRMode(false);

            EventBus.TriggerEvent(new StateToChangeEvent((int)VRMeetingStateEnum.LobbyIndoorState));
        }


        void SetLanguageAsSystem()
        {
            // Starts as en-US and is passed by reference, so en-US stays whenever
            // GetDefaultLanguage leaves the value unchanged.
            string languageCodeToBeLoad = "en-US";
            {
                LanguageUtils.GetDefaultLanguage(ref languageCodeToBeLoad);
            }
            SmartLocalization.LanguageManager.Instance.ChangeLanguage(languageCodeToBeLoad);
        }
    }
}
