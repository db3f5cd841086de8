/*
 * Refreshes the user's avatar from the server every time the state is entered, and always ends in
 * avatar selection. On entry it shows a waiting menu and asks VRMeetingAvatarCreatorManager once
 * for the avatar list. On success with an avatar that has an Id, the Id is copied into the local
 * user's AvatarInfo. On success with no avatar or no Id, it falls back to index 0. A failed
 * download is logged and the user still goes to selection, with no retry. ExitState destroys the
 * waiting menu.
 */
using UnityEngine;
using LanneVo.AvatarData;
using VRMeeting.Events.AppEvents;
using CommonComponent;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingNewLobbyForceUpdateAvatarState : IState
    {
        /// <summary>
        /// Created in EnterState and destroyed in ExitState.
        /// </summary>
        GameObject waitingAvatarDataDownloadMenu = null;
        public override void EnterState()
        {
            ShowWaitingAvatarDataDownloadMenu();
            DownloadSelfAvatarProfileFromServer();
        }

        public override void ExitState()
        {
            if (waitingAvatarDataDownloadMenu != null)
            {
                GameObject.Destroy(waitingAvatarDataDownloadMenu);
            }
        }

        public override void UpdateState()
        {

        }
        private void DownloadSelfAvatarProfileFromServer()
        {
            Debug.Log("[VRMeetingNewLobbyForceUpdateAvatarState::RequestSelfAvatarDataFromServer] Start requesting self avatar profile.");
            // Sends a single request with no attempt counter; each callback finishes the state.
            VRMeetingAvatarCreatorManager.instance.DownloadAvatarList(OnDownloadAvatarProfileSucceeded, OnDownloadAvatarProfileFailed);
        }
        private void OnDownloadAvatarProfileSucceeded()
        {
            Debug.Log("[VRMeetingNewLobbyForceUpdateAvatarState::OnDownloadAvatarProfileSucceeded] Downloading avatar profile succeeded.");
            // A null avatar and an avatar without an Id both fall through to the index 0 default.
            if (VRMeetingAvatarCreatorManager.instance.CurrentAvatarData != null &&
                VRMeetingAvatarCreatorManager.instance.CurrentAvatarData.Id.HasValue)
            {
                var currentAvatarId = VRMeetingAvatarCreatorManager.instance.CurrentAvatarData.Id.Value.ToString();
                Debug.Log("[VRMeetingNewLobbyForceUpdateAvatarState::OnDownloadAvatarProfileSucceeded] Current avatar id: " + currentAvatarId);
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarId = currentAvatarId;
                GotoNewLobbyAvatarSelectionState();
            }
            else
            {
                var initIndex = 0;
                VRMeetingAvatarCreatorManager.instance.UpdateCurrentAvatarDataByAvatarIndex(initIndex);
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex = initIndex;
                GotoNewLobbyAvatarSelectionState();
            }
        }
        private void OnDownloadAvatarProfileFailed(string errorString)
        {
            Debug.LogError("[VRMeetingNewLobbyCheckAvatarAvailableState::OnDownloadAvatarProfileFailed] Error: " + errorString);
            // A failed download is only logged; the user still goes to avatar selection with
            // whatever avatar data is already held.
            GotoNewLobbyAvatarSelectionState();
        }
        private void ShowWaitingAvatarDataDownloadMenu()
        {
            var waitingAvatarDataDownloadMenuPrefab = VRMeetingPrefabManager.instance.MenuPrefabsCategory.waitForAvatarDataDownloadMenuPrefab;
            // Uses the same prefab and fixed pose as the waiting menu in the check-avatar state.
            waitingAvatarDataDownloadMenu = GameObject.Instantiate<GameObject>(waitingAvatarDataDownloadMenuPrefab, new Vector3(0f, 0f, -2.827f), Quaternion.Euler(180f * Vector3.up));
        }
        private void GotoNewLobbyAvatarSelectionState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyAvatarSelectionState));
        }
    }
}
