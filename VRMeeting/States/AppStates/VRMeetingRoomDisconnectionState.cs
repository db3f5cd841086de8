/*
 * Leaves a meeting room in a fixed order. Entering stops all of the local user's sharing and sends
 * a cloud-storage access check for the user's Viveport id, with a three-second timeout coroutine
 * running beside it. The first of reply, error or timeout clears the waiting flag and starts a
 * single coroutine. That coroutine polls each frame until the web protect manager is no longer
 * closing a file, then tears down session, network, tools and media and requests the
 * unload-room-resource state. ExitState separately stops the in-room voice, error-handling and
 * sound listeners.
 */
using System;
using UnityEngine;
using CommonComponent;
using VRMeeting.Events;
using VRMeeting.Events.AppEvents;
using VRMeeting.Session;
using VRMeeting.Multiplayer;
using System.Collections;
//using CommonComponent.Accounts;
using VRMeeting.Events.CloudStorage;
using HTCMoviePlayer;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingRoomDisconnectionState : IState
    {
        /// <summary>
        /// True while the access check is unanswered. The first of reply, error or timeout sets it
        /// false, so whichever arrives later returns without acting.
        /// </summary>
        private bool isWaitingForCheckCloudStorageAccessRequest = true;
        /// <summary>
        /// Handle of the wait-for-file-closed coroutine. Non-null means the leave sequence has
        /// already started for this entry.
        /// </summary>
        private Coroutine waitTillFileClosedCoroutine = null;
        /// <summary>
        /// Kept as the IEnumerator so StopCoroutine can cancel this exact timeout instance when a
        /// reply arrives first.
        /// </summary>
        private IEnumerator checkCloudStorageAccessCoroutine = null;
        private float checkCloudStorageAccessRequestTimeLimit = 3.0f;

        public override void EnterState()
        {
            EventBus.TriggerEvent(new StopAllMySharingEvent(true));
            SendCheckCloudStorageAccessRequest();
        }

        public override void UpdateState()
        {
        }

        public override void ExitState()
        {
            VRMeetingVoiceChatManager.instance.StopListeningNetworkManagerEvent();
            VRMeetingVoiceChatManager.instance.StopDetectLocalPlayerSpeak();

            VRMeetingErrorHandlingManager.instance.StopInRoomErrorHandling();

            AudioSfxsListener.instance.StopListeningInRoomEvents();
            
        }

        private void SendCheckCloudStorageAccessRequest()
        {
            // Both guards are reset here, so each entry into the state runs the leave sequence
            // once.
            this.isWaitingForCheckCloudStorageAccessRequest = true;
            this.waitTillFileClosedCoroutine = null;
            this.checkCloudStorageAccessCoroutine = WaitForCheckCloudStorageAccessCoroutine();
            // The timeout starts before the request is sent, so a request that never calls back
            // still ends in leaving the room.
            StartCoroutine(checkCloudStorageAccessCoroutine);
            VrMeetingWebServiceHelper vrMeetingWebServiceHelper = new VrMeetingWebServiceHelper();
            RetrievePersonalInfoInputData data = new RetrievePersonalInfoInputData();
            data.viveportId = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId;
            Debug.Log("[VRMeetingRoomDisconnectionState::EnterStateCoroutine] Send request");
            vrMeetingWebServiceHelper.CheckCloudStorageAccessRequest(data, OnCheckCloudStorageAccessRequest, OnCheckCloudStorageAccessErrorString);
        }

        private IEnumerator WaitForCheckCloudStorageAccessCoroutine()
        {
            // With the 3.0 limit, the flag is checked three seconds of scaled game time after
            // entry.
            yield return new WaitForSeconds(this.checkCloudStorageAccessRequestTimeLimit);
            if (this.isWaitingForCheckCloudStorageAccessRequest)
            {
                Debug.LogError("[VRMeetingRoomDisconnectionState] CheckCloudStorageAccessRequest time out after " + this.checkCloudStorageAccessRequestTimeLimit + " seconds");
                this.isWaitingForCheckCloudStorageAccessRequest = false;
                StartWaitingTillFileClosed();
            }
        }

        private void OnCheckCloudStorageAccessRequest(bool ok)
        {
            if (!this.isWaitingForCheckCloudStorageAccessRequest)
            {
                return;
            }

            // The result value does not change the path: any reply cancels the timeout and moves
            // on to waiting for file closing.
            StopWaitingForCheck();
            StartWaitingTillFileClosed();
        }

        private void OnCheckCloudStorageAccessErrorString(string message)
        {
            Debug.LogError("[VRMeetingRoomDisconnectionState] Request CloudStorageAccess failed:" + message);
            // The error is logged even when it arrives after the timeout, but only a still-pending
            // check proceeds.
            if (!this.isWaitingForCheckCloudStorageAccessRequest)
            {
                return;
            }

            StopWaitingForCheck();
            StartWaitingTillFileClosed();
        }

        private void StopWaitingForCheck()
        {
            this.isWaitingForCheckCloudStorageAccessRequest = false;
            if (this.checkCloudStorageAccessCoroutine != null)
            {
                StopCoroutine(this.checkCloudStorageAccessCoroutine);
                this.checkCloudStorageAccessCoroutine = null;
            }
        }

        private void OnCloudStorageAccessFalseConfirmed(CloudStorageAccessFalseConfirmedEvent eventArg)
        {
            Debug.Log("[VRMeetingRoomDisconnectionState] CloudStorageAccessFalseCallback");
            EventBus.StopListeningEvent<CloudStorageAccessFalseConfirmedEvent>(OnCloudStorageAccessFalseConfirmed);
            StartWaitingTillFileClosed();
        }

        private void StartWaitingTillFileClosed()
        {
            // Stops a second leave sequence if two completion paths both get here. The handle is
            // cleared again only when the state is re-entered.
            if (this.waitTillFileClosedCoroutine != null)
            {
                Debug.LogError("WaitTillFileClosedCoroutine is not null");

                return;
            }

            this.waitTillFileClosedCoroutine = StartCoroutine(WaitTillFileClosedCoroutine());
        }

        private IEnumerator WaitTillFileClosedCoroutine()
        {
            // Polls once per frame. Leaving waits for as long as a file close is in progress, with
            // no time limit.
            while (VRMeetingWebProtectManager.instance.IsClosingFile)
            {
                yield return null;
            }

            LeaveRoom();
        }

        private void LeaveRoom()
        {
            EventBus.TriggerEvent(new LeaveMeetingRoomEvent());
            VRMeetingMultiplayerManager.instance.ResetSessionData();
            VRMeetingMultiplayerManager.instance.DisconnectToServer(true);
            // Must run before ClearSessionData below, because it reads the file room token from
            // the session data that call clears.
            InformStorageServerLeaveRoom();
            VRMeetingDataManager.instance.SessionData.ClearSessionData();
            VRMeetingControllerHotKeyManager.instance.CleanAllButtonsCommand();
            VRMeetingControllerLaserPointerManager.instance.CloseAllTools();
            VRMeetingAvatarManager.instance.HMDHeightAdjuster.DisableAlwaysSitMode();
            GotoUnloadRoomResourceState();
            ManagerComponent<MovieTextureManager>.Instance.UnInit();
        }

        private void GotoUnloadRoomResourceState()
        {
            EventBus.TriggerEvent<StateToChangeEvent>(new StateToChangeEvent(ExtendAppState.MeetingRoom_UnloadRoomResource));
        }

        private void InformStorageServerLeaveRoom()
        {
            VrMeetingWebServiceHelper vrMeetingWebServiceHelper = new VrMeetingWebServiceHelper();
            LeaveContentRoomData data = new LeaveContentRoomData();
            // The token and the full app version identify the file room being left. The request is
            // sent without callbacks, so its outcome does not affect the leave sequence.
            data.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            data.version = Version.GetFullVersion();
            vrMeetingWebServiceHelper.LeaveFileRoomRequest(data);
        }
    }
}
