/*
 * Shows or hides the waiting panel for a pending control request. Its cancel button tells the
 * owner over the multiplayer manager that the request is withdrawn, puts the status bar back to
 * its request button and hides the panel.
 */
using UnityEngine;
using VRMeeting.Multiplayer;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// Shown to a user who asked the owner for control of a window, until the owner answers or the user cancels
    /// </summary>
    public class PDSWaitingRequestWindowControlUiController : MonoBehaviour
    {
        /// <summary>
        /// Stays null until SetParentUiRef is called; cancelling before that only logs an error.
        /// </summary>
        private PDSUiStackObj parentUi;

        public void SetParentUiRef(PDSUiStackObj inParentUi)
        {
            parentUi = inParentUi;
        }

        public void Show(bool inShow)
        {
            Debug.Log("[PDSWaitingRequestWindowControlUiController][Show] inShow : " + inShow.ToString());
            gameObject.SetActive(inShow);
        }

        public void OnCancelBtnClick()
        {
            Debug.Log("[PDSWaitingRequestWindowControlUiController][OnCancelBtnClick][Enter]");
            if (null != parentUi && null != parentUi.MyPublishedContentWindowData)
            {
                // The message carries the window guid, its owner id and this user's profile id,
                // all read at click time.
                VRMeetingMultiplayerManager.instance.SendPDSCancelRequestControlContentWindowMessage(parentUi.MyPublishedContentWindowData.guid,
                    parentUi.MyPublishedContentWindowData.ownerId, VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
                parentUi.StatusBar.StatusBarView.SwitchToRequestControlBtn();
            }
            else
            {
                Debug.LogError("[PDSWaitingRequestWindowControlUiController][OnCancelBtnClick] Parent UI or published data is null");
            }
            // Runs on both paths, so the panel closes even when no cancel message could be sent.
            Show(false);
            Debug.Log("[PDSWaitingRequestWindowControlUiController][OnCancelBtnClick][Leave]");
        }
    }
}
