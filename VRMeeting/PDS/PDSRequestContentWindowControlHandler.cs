/*
 * Handles control-request messages for published windows on one stack device. SetDevice must be
 * called before events arrive; otherwise FindWindow returns null and every handler does nothing.
 * On the owner's side, a request is refused automatically when another co-owner exists or requests
 * are disallowed; if a request is already on screen, the asker is told so; otherwise the request
 * UI is shown. The owner's side also removes a co-owner who gives control back and hides the
 * request UI when the asker cancels. On the asker's side, the waiting UI is cleared on accept,
 * reject or busy replies, and an accept adds the requester to the local co-owner list.
 * ListenEvents and UnListenEvents must be called in pairs.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Multiplayer;
using VRMeeting.PDS.UI;
using VRMeeting.Users;

namespace VRMeeting.PDS
{
    /// <summary>
    /// Asking for control of another user's published window, for the stack device: the owner is shown the request
    /// (or refuses it at once when requests are not allowed or the window has a co-owner already), the asker waits
    /// until the owner accepts or rejects, or cancels; a co-owner can give the control back
    /// </summary>
    public class PDSRequestContentWindowControlHandler
    {
        /// <summary>
        /// The device whose published windows are looked up by guid; null until SetDevice is
        /// called.
        /// </summary>
        private PDSStackUiDevice deviceRef;

        public void SetDevice(PDSStackUiDevice inDevice)
        {
            deviceRef = inDevice;
        }

        public void ListenEvents()
        {
            EventBus.StartListeningEvent<VRMeetingMultiplayerRequestControlContentWindowEvent>(OnVRMeetingMultiplayerRequestControlContentWindowEvent);
            EventBus.StartListeningEvent<VRMeetingMultiplayerAcceptRequestControlContentWindowEvent>(OnVRMeetingMultiplayerAcceptRequestControlContentWindowEvent);
            EventBus.StartListeningEvent<VRMeetingMultiplayerRejectRequestControlContentWindowEvent>(OnVRMeetingMultiplayerRejectRequestControlContentWindowEvent);
            EventBus.StartListeningEvent<VRMeetingMultiplayerUnRequestControlContentWindowEvent>(OnVRMeetingMultiplayerUnRequestControlContentWindowEvent);
            EventBus.StartListeningEvent<VRMeetingMultiplayerCancelRequestControlContentWindowEvent>(OnVRMeetingMultiplayerCancelRequestControlContentWindowEvent);
            EventBus.StartListeningEvent<VRMeetingMultiplayerUnderRequestingControlContentWindowEvent>(OnVRMeetingMultiplayerUnderRequestingControlContentWindowEvent);
        }

        public void UnListenEvents()
        {
            EventBus.StopListeningEvent<VRMeetingMultiplayerRequestControlContentWindowEvent>(OnVRMeetingMultiplayerRequestControlContentWindowEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerAcceptRequestControlContentWindowEvent>(OnVRMeetingMultiplayerAcceptRequestControlContentWindowEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerRejectRequestControlContentWindowEvent>(OnVRMeetingMultiplayerRejectRequestControlContentWindowEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerUnRequestControlContentWindowEvent>(OnVRMeetingMultiplayerUnRequestControlContentWindowEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerCancelRequestControlContentWindowEvent>(OnVRMeetingMultiplayerCancelRequestControlContentWindowEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerUnderRequestingControlContentWindowEvent>(OnVRMeetingMultiplayerUnderRequestingControlContentWindowEvent);
        }

        private PDSUiStackObj FindWindow(string inGuid)
        {
            // A missing device or empty guid returns null without logging; a window that is
            // missing, destroyed or has no published data is logged.
            if (null == deviceRef || string.IsNullOrEmpty(inGuid))
            {
                return null;
            }
            PDSUiStackObj tempWin = deviceRef.GetPublishedUiByGuid(inGuid);
            if (null == tempWin || tempWin.IsDestroyed || null == tempWin.MyPublishedContentWindowData)
            {
                Debug.LogError("[PDSRequestContentWindowControlHandler][FindWindow] window not found, guid : " + inGuid);
                return null;
            }
            return tempWin;
        }

        private bool IsMine(PDSUiStackObj inWin)
        {
            // Compares the window owner's id with the local user's profile id.
            return inWin.MyPublishedContentWindowData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
        }

        private void OnVRMeetingMultiplayerRequestControlContentWindowEvent(VRMeetingMultiplayerRequestControlContentWindowEvent inEvent)
        {
            PDSUiStackObj tempWin = FindWindow(inEvent.guid);
            if (null == tempWin)
            {
                return;
            }

            // Only the window owner's client acts on a request; other clients ignore it.
            if (!IsMine(tempWin))
            {
                return;
            }

            // One co-owner at a time: a different requester is refused with reason
            // hasOtherCoOwner, while a repeated request from the current co-owner is ignored with
            // no reply.
            if (!tempWin.MyPublishedContentWindowData.IsCoOwnerEmpty())
            {
                if (!tempWin.MyPublishedContentWindowData.HasCoOwnerId(inEvent.requesterId))
                {
                    VRMeetingMultiplayerManager.instance.SendPDSRejectRequestControlContentWindowMessage(inEvent.guid,
                        tempWin.MyPublishedContentWindowData.ownerId, inEvent.requesterId, "hasOtherCoOwner");
                }
                return;
            }

            // The requester must be an online user; otherwise the request is logged and gets no
            // answer.
            User requester = VRMeetingDataManager.instance.UsersData.GetOnlineUser(inEvent.requesterId);
            if (null == requester)
            {
                Debug.LogError("[PDSRequestContentWindowControlHandler][OnVRMeetingMultiplayerRequestControlContentWindowEvent] Unable to find the requester, id : " + inEvent.requesterId);
                return;
            }

            // When the owner's settings disallow requests, the asker is refused with reason
            // NotAllow and no UI is shown.
            if (!PDSSettingsUtils.GetAllowPermissionRequest())
            {
                VRMeetingMultiplayerManager.instance.SendPDSRejectRequestControlContentWindowMessage(inEvent.guid,
                    tempWin.MyPublishedContentWindowData.ownerId, inEvent.requesterId, "NotAllow");
                return;
            }

            // A request is already on screen, so the new asker is told the owner is busy, and the
            // request on screen stays as it is.
            if (tempWin.IsRequestControlUiShowing())
            {
                VRMeetingMultiplayerManager.instance.SendPDSUnderRequestingControlContentWindowMessage(inEvent.guid, inEvent.requesterId);
                return;
            }

            // Only the request UI is shown at this point; no answer is sent from here.
            tempWin.ShowSomeoneRequestControlUi(true, requester.Profile.Id);
        }

        /// <summary>
        /// A co-owner gives the control back: the owner removes it from the window's co-owners
        /// </summary>
        private void OnVRMeetingMultiplayerUnRequestControlContentWindowEvent(VRMeetingMultiplayerUnRequestControlContentWindowEvent inEvent)
        {
            PDSUiStackObj tempWin = FindWindow(inEvent.guid);
            // Acts only on the owner's client, and only when the sender is currently a co-owner.
            if (null == tempWin || !IsMine(tempWin) || !tempWin.MyPublishedContentWindowData.HasCoOwnerId(inEvent.requesterId))
            {
                return;
            }

            // The success callback is null; only a failure is logged.
            tempWin.StatusBar.RemoveCoOwner(inEvent.requesterId, null,
                (string inErr) => {
                    Debug.LogError("[PDSRequestContentWindowControlHandler][OnVRMeetingMultiplayerUnRequestControlContentWindowEvent] Remove co-owner failed, err : " + inErr);
                });
        }

        private void OnVRMeetingMultiplayerAcceptRequestControlContentWindowEvent(VRMeetingMultiplayerAcceptRequestControlContentWindowEvent inEvent)
        {
            PDSUiStackObj tempWin = FindWindow(inEvent.guid);
            if (null == tempWin)
            {
                return;
            }

            // There is no IsMine check here: wherever the window is found, the waiting UI is
            // hidden and the requester is added to this copy's co-owner list.
            tempWin.ShowWaitingRequestControlUi(false);
            PublishedContentWindowData tempData = tempWin.MyPublishedContentWindowData;
            if (!tempData.HasCoOwnerId(inEvent.requesterId))
            {
                // coOwnerIds is a comma-separated string: an empty list plus "u2" gives "u2", and
                // "u1" plus "u2" gives "u1,u2". The HasCoOwnerId check prevents duplicates.
                tempData.coOwnerIds = string.IsNullOrEmpty(tempData.coOwnerIds) ? inEvent.requesterId : tempData.coOwnerIds + "," + inEvent.requesterId;
            }
            // Called after the co-owner string is updated, so it sees the new requester.
            tempWin.SetupOwnerButtons();
        }

        private void OnVRMeetingMultiplayerCancelRequestControlContentWindowEvent(VRMeetingMultiplayerCancelRequestControlContentWindowEvent inEvent)
        {
            PDSUiStackObj tempWin = FindWindow(inEvent.guid);
            if (null != tempWin && IsMine(tempWin))
            {
                tempWin.ShowSomeoneRequestControlUi(false, inEvent.requesterId);
            }
        }

        private void OnVRMeetingMultiplayerRejectRequestControlContentWindowEvent(VRMeetingMultiplayerRejectRequestControlContentWindowEvent inEvent)
        {
            // A rejection is acted on only by the client whose user made the request.
            if (inEvent.requesterId != VRMeetingDataManager.instance.UsersData.Me.Profile.Id)
            {
                return;
            }

            PDSUiStackObj tempWin = FindWindow(inEvent.guid);
            if (null != tempWin)
            {
                tempWin.ShowWaitingRequestControlUi(false);
                tempWin.StatusBar.StatusBarView.SwitchToRequestControlBtn();
            }
        }

        private void OnVRMeetingMultiplayerUnderRequestingControlContentWindowEvent(VRMeetingMultiplayerUnderRequestingControlContentWindowEvent inEvent)
        {
            // Unlike a rejection, there is no requester check here: any client holding the window
            // hides its waiting UI.
            PDSUiStackObj tempWin = FindWindow(inEvent.guid);
            if (null != tempWin)
            {
                tempWin.ShowWaitingRequestControlUi(false);
                tempWin.StatusBar.StatusBarView.SwitchToRequestControlBtn();
            }
        }
    }
}
