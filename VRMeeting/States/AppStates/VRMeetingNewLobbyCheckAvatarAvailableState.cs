/*
 * Picks where the user goes after the lobby by looking at the avatar profile status and the VR
 * mode, and always leaves by raising a StateToChangeEvent on EventBus. If the profile is not yet
 * validated, it shows a waiting menu and downloads the avatar list, sending three requests in all
 * before it gives up and goes to landing. In non-VR mode with no current avatar, it uploads the
 * index 0 avatar and goes to landing whether the upload succeeds or fails. In VR mode it makes
 * sure index 0 exists and goes to avatar selection. ExitState removes the waiting menu.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.AppEvents;
using LanneVo.AvatarData;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingNewLobbyCheckAvatarAvailableState : IState
    {
        /// <summary>
        /// Set only on the not-validated path; on other paths it stays null, and the destroy in
        /// ExitState is skipped.
        /// </summary>
        GameObject waitingAvatarDataDownloadMenu = null;
        /// <summary>
        /// Counts the download requests sent, including the current one; compared with
        /// retryLimitedCount when a request fails.
        /// </summary>
        int retryCount = 0;
        readonly int retryLimitedCount = 3;
        public override void EnterState()
        {
            // This check comes before the mode check, so an unvalidated profile always takes the
            // download path, even in non-VR mode.
            if (VRMeetingAvatarCreatorManager.instance.AvatarProfileStatus == LanneVoData.AvatarDataStatus.NotValidated)
            {
                ShowWaitingAvatarDataDownloadMenu();
                DownloadSelfAvatarProfileFromServer();
            }
            else if (VRSystem.instance.IsNonVRMode)
            {
                if (VRMeetingAvatarCreatorManager.instance.CurrentAvatarData == null)
                {
                    var initIndex = 0;
                    VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex = initIndex;
                    VRMeetingAvatarCreatorManager.instance.UpdateCurrentAvatarDataByAvatarIndex(initIndex);
                    // Both callbacks go on to landing. The landing state sends the user back here
                    // when CurrentAvatarData is still null.
                    VRMeetingAvatarCreatorManager.instance.UploadCurrentAvatarData(OnUploadAvatarDataSuccess, OnUpdateTempAvatarDataFailed);
                }
                else
                {
                    GotoNewLobbyLandingState();
                }
            }
            else
            {
                // In VR mode the user always goes to avatar selection; index 0 is only filled in
                // as a starting choice when no avatar data exists.
                if (VRMeetingAvatarCreatorManager.instance.CurrentAvatarData == null)
                {
                    var initIndex = 0;
                    VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex = initIndex;
                    VRMeetingAvatarCreatorManager.instance.UpdateCurrentAvatarDataByAvatarIndex(initIndex);
                }
                GotoNewLobbyAvatarSelectionState();
            }
        }

        public override void ExitState()
        {
            HideWaitingAvatarDataDownloadMenu();
        }

        public override void UpdateState()
        {

        }

        /// <summary>
        /// Copies the uploaded avatar's index and its id, as a string, into the local user's
        /// AvatarInfo before going to landing.
        /// </summary>
        private void OnUploadAvatarDataSuccess(LanneVoData avatarData)
        {
            VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex = avatarData.ModelData.AvatarIndex;
            VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarId = avatarData.Id.Value.ToString();
            GotoNewLobbyLandingState();
        }
        private void DownloadSelfAvatarProfileFromServer()
        {
            Debug.Log("[VRMeetingNewLobbyCheckAvatarAvailableState::RequestSelfAvatarDataFromServer] Start requesting self avatar profile.");
            // Incremented before the request, so the failure callback sees how many requests have
            // been made so far.
            ++retryCount;
            VRMeetingAvatarCreatorManager.instance.DownloadAvatarList(OnDownloadAvatarProfileSucceeded, OnDownloadAvatarProfileFailed);
        }
        private void OnDownloadAvatarProfileSucceeded()
        {
            Debug.Log("[VRMeetingNewLobbyCheckAvatarAvailableState::OnDownloadAvatarProfileSucceeded] Downloading avatar profile succeeded.");
            // A null avatar or an avatar with no Id both take the else branch, which resets to
            // index 0 and opens avatar selection.
            if (VRMeetingAvatarCreatorManager.instance.CurrentAvatarData != null &&
                VRMeetingAvatarCreatorManager.instance.CurrentAvatarData.Id.HasValue)
            {
                var currentAvatarId = VRMeetingAvatarCreatorManager.instance.CurrentAvatarData.Id.Value.ToString();
                Debug.Log("[VRMeetingNewLobbyCheckAvatarAvailableState::OnDownloadAvatarProfileSucceeded] Current avatar id: " + currentAvatarId);
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarId = currentAvatarId;
                GotoNewLobbyLandingState();
            }
            else
            {
                Debug.Log("[VRMeetingNewLobbyCheckAvatarAvailableState::OnDownloadAvatarProfileSucceeded] There's no current avatar data.");
                var initIndex = 0;
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex = initIndex;
                VRMeetingAvatarCreatorManager.instance.UpdateCurrentAvatarDataByAvatarIndex(initIndex);
                GotoNewLobbyAvatarSelectionState();
            }
        }
        private void OnDownloadAvatarProfileFailed(string errorString)
        {
            Debug.LogError("[VRMeetingNewLobbyCheckAvatarAvailableState::OnDownloadAvatarProfileFailed] Error: " + errorString);
            // Trace with a limit of 3: the first failure has count 1 and retries, the second has 2
            // and retries, the third has 3 and moves on to landing.
            if (retryCount >= retryLimitedCount)
            {
                GotoNewLobbyLandingState();
            }
            else
            {
                DownloadSelfAvatarProfileFromServer();
            }
        }
        private void ShowWaitingAvatarDataDownloadMenu()
        {
            var waitingAvatarDataDownloadMenuPrefab = VRMeetingPrefabManager.instance.MenuPrefabsCategory.waitForAvatarDataDownloadMenuPrefab;
            // Placed at a fixed world position and turned 180 degrees about Y.
            waitingAvatarDataDownloadMenu = GameObject.Instantiate<GameObject>(waitingAvatarDataDownloadMenuPrefab, new Vector3(0f, 0f, -2.827f), Quaternion.Euler(180f * Vector3.up));
        }
        private void HideWaitingAvatarDataDownloadMenu()
        {
            // Lets ExitState run when no menu was ever created.
            if (waitingAvatarDataDownloadMenu != null)
            {
                GameObject.Destroy(waitingAvatarDataDownloadMenu);
            }
        }
        private void OnUpdateTempAvatarDataFailed(string message)
        {
            Debug.LogError("[NewLobbyAvatarCreatorMenuController::OnUpdateTempAvatarDataFailed] " + message);
            // A failed upload is only logged; the flow still goes on to landing.
            GotoNewLobbyLandingState();
        }
        private void GotoNewLobbyAvatarSelectionState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyAvatarSelectionState));
        }
        private void GotoNewLobbyLandingState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyLandingState));
        }
    }
}
