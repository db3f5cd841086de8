/*
 * Handles the owner's answer to another user's request for control of a published window. The
 * owning UI stack object first passes itself in through SetParentUiRef, then
 * SetRequesterIdAndShowInfo stores the requester id and fills the view with that user's avatar and
 * name. The accept and reject buttons read both stored values. Accepting appends the id to the
 * window's comma-joined co-owner list and saves the data through the parent; only after the save
 * succeeds does it message the requester and ask everyone to refresh. Rejecting sends a reject
 * message at once and closes the dialog.
 */
using UnityEngine;
using VRMeeting.Multiplayer;
using VRMeeting.Users;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// Shown to the owner of a published window when another user asks for control of it: accept makes the
    /// requester a co-owner, reject tells the requester no
    /// </summary>
    public class PDSRequestWindowControlUiController : MonoBehaviour
    {
        /// <summary>
        /// View that shows the requester's avatar and name and holds the accept and cancel buttons;
        /// it must be assigned before any method here runs.
        /// </summary>
        [SerializeField] private PDSRequestWindowControlUiView menuView = null;

        /// <summary>
        /// Owning window, read again on every click to get its current published data. If it is
        /// null or has no published data, both buttons only hide this dialog.
        /// </summary>
        private PDSUiStackObj parentUi;
        /// <summary>
        /// Id of the user asking for control, set by SetRequesterIdAndShowInfo. If it is still
        /// empty, accept only hides the dialog.
        /// </summary>
        private string requesterId;

        public void SetParentUiRef(PDSUiStackObj inParentUi)
        {
            parentUi = inParentUi;
        }

        public void Show(bool inShow)
        {
            gameObject.SetActive(inShow);
        }

        public void SetRequesterIdAndShowInfo(string inRequesterId)
        {
            requesterId = inRequesterId;
            Debug.Log("[PDSRequestWindowControlUiController][SetRequesterIdAndShowInfo] requesterId : " + requesterId);
            // The requester is looked up among online users only. If that user has left, only an
            // error is logged, and the view keeps whatever avatar and name it showed before.
            User onlineUser = VRMeetingDataManager.instance.UsersData.GetOnlineUser(requesterId);
            if (null != onlineUser)
            {
                menuView.LoadAndShowAvatarIcon(onlineUser);
                menuView.SetUserName(onlineUser.Profile.Name);
            }
            else
            {
                Debug.LogError("[PDSRequestWindowControlUiController][SetRequesterIdAndShowInfo] Unable to get online user, id : " + requesterId);
            }
        }

        public void OnAcceptBtnClick()
        {
            Debug.Log("[PDSRequestWindowControlUiController][OnAcceptBtnClick][Enter]");
            if (null == parentUi || null == parentUi.MyPublishedContentWindowData || string.IsNullOrEmpty(requesterId))
            {
                // The window was unpublished (or closed) while the request was shown: nothing left to share
                Debug.Log("[PDSRequestWindowControlUiController][OnAcceptBtnClick][Leave] parent UI, published data or requesterId is null");
                Show(false);
                return;
            }

            PublishedContentWindowData tempData = parentUi.MyPublishedContentWindowData;
            // The HasCoOwnerId guard stops an id from being added twice. Example: an empty list
            // plus "u2" gives "u2", and "u1" plus "u2" gives "u1,u2".
            if (!tempData.HasCoOwnerId(requesterId))
            {
                tempData.coOwnerIds = string.IsNullOrEmpty(tempData.coOwnerIds) ? requesterId : tempData.coOwnerIds + "," + requesterId;
            }

            // Both buttons stay disabled while the save runs, so a second click cannot start a
            // second save. Each callback enables them again.
            menuView.SetAcceptBtnEnable(false);
            menuView.SetCancelBtnEnable(false);
            // Saves the changed co-owner list through the parent; one of the two callbacks runs
            // when the request finishes.
            parentUi.UpdateRequesterDataToServer(
                (string inStr) =>
                {
                    // The requester is told only once the server holds the new list, so the data
                    // refetched after the refresh request already names them.
                    VRMeetingMultiplayerManager.instance.SendPDSAcceptRequestControlContentWindowMessage(tempData.guid, tempData.ownerId, requesterId);
                    // The others fetch the window again, as on removing a co-owner, so their copies show it has one
                    VRMeetingMultiplayerManager.instance.SendPDSAskToRefreshPublishedContentWindowDataMessage();
                    menuView.SetAcceptBtnEnable(true);
                    menuView.SetCancelBtnEnable(true);
                    Show(false);
                },
                (string inErr) =>
                {
                    Debug.LogError("[PDSRequestWindowControlUiController][OnAcceptBtnClick] UpdateRequesterDataToServer error : " + inErr);
                    // Takes the id back out of the local copy so it matches what the server still
                    // holds.
                    tempData.RemoveCoOwnerId(requesterId);
                    // The request stays shown: she may accept again or reject
                    menuView.SetAcceptBtnEnable(true);
                    menuView.SetCancelBtnEnable(true);
                });
            Debug.Log("[PDSRequestWindowControlUiController][OnAcceptBtnClick][Leave]");
        }

        public void OnRejectBtnClick()
        {
            Debug.Log("[PDSRequestWindowControlUiController][OnRejectBtnClick][Enter]");
            if (null == parentUi || null == parentUi.MyPublishedContentWindowData)
            {
                Debug.Log("[PDSRequestWindowControlUiController][OnRejectBtnClick][Leave] parent UI or published data is null");
                Show(false);
                return;
            }

            PublishedContentWindowData tempData = parentUi.MyPublishedContentWindowData;
            // Only the owner may reject. For anyone else, an error is logged and the dialog stays
            // open.
            if (tempData.ownerId != VRMeetingDataManager.instance.UsersData.Me.Profile.Id)
            {
                Debug.LogError("[PDSRequestWindowControlUiController][OnRejectBtnClick][Leave] owner is not self, ignore it");
                return;
            }

            // Passes "reject" as the reason and closes the dialog without waiting for any reply.
            VRMeetingMultiplayerManager.instance.SendPDSRejectRequestControlContentWindowMessage(tempData.guid, tempData.ownerId, requesterId, "reject");
            Show(false);
            Debug.Log("[PDSRequestWindowControlUiController][OnRejectBtnClick][Leave]");
        }
    }
}
