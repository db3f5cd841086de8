/*
 * Shows one co-owner of a shared model as an avatar icon with a name, and lets the user remove
 * that co-owner. SetRequesterIdAndShowInfo must run first, because it stores the id that
 * OnRemoveCoOwnerBtnClick later hands to the name card controller. The icon hides itself once the
 * removal call reports back.
 */
using UnityEngine;
using VRMeeting.Menu.NameCard;
using VRMeeting.Users;
using VRMeeting.PDS.UI;

namespace VRMeeting.ModelInteraction
{
    public class ModelCoOwnerIconController : MonoBehaviour
    {
        [SerializeField] private PDSStatusBarCoOwnerIconView view = null;

        [SerializeField] private ModelNameCardController modelNameCardController = null;

        /// <summary>
        /// Set by SetRequesterIdAndShowInfo and read when the remove button is clicked. While it is
        /// still null, a click only logs an error.
        /// </summary>
        private string coOwnerId;

        public void Show(bool inShow)
        {
            Debug.Log("[ModelCoOwnerIconController][Show][Enter] inShow : " + inShow.ToString());
            this.gameObject.SetActive(inShow);
            Debug.Log("[ModelCoOwnerIconController][Show][Leave]");
        }

        public void SetRequesterIdAndShowInfo(string inUserId)
        {
            Debug.Log("[ModelCoOwnerIconController][SetRequesterIdAndShowInfo][Enter] inUserId : " + inUserId);
            // The id is kept even when the user lookup below fails, so removal can still be
            // requested for a user who is no longer online.
            coOwnerId = inUserId;
            User onlineUser = VRMeetingDataManager.instance.UsersData.GetOnlineUser(coOwnerId);
            if (null != onlineUser)
            {
                view.LoadAndShowAvatarIcon(onlineUser);
                view.SetUserName(onlineUser.Profile.Name);
                view.SetupL10n();
            }
            else
            {
                Debug.LogError("[ModelCoOwnerIconController][SetRequesterIdAndShowInfo] Unable to get online user, id : " + coOwnerId);
            }
            Debug.Log("[ModelCoOwnerIconController][SetRequesterIdAndShowInfo][Leave]");
        }

        public void OnRemoveCoOwnerBtnClick()
        {
            Debug.Log("[ModelCoOwnerIconController][OnRemoveCoOwnerBtnClick][Enter]");
            if (!string.IsNullOrEmpty(coOwnerId))
            {
                // Both the success and the error callback hide the icon, so it disappears whatever
                // the outcome. The stored id is not cleared.
                modelNameCardController.RemoveCoOwner(coOwnerId, (string inStr) =>
                {
                    Debug.Log("[ModelCoOwnerIconController][OnRemoveCoOwnerBtnClick] RejectRequestControl complete");
                    Show(false);
                },
                (string inErr) =>
                {
                    Debug.LogError("[ModelCoOwnerIconController][OnRemoveCoOwnerBtnClick] RejectRequestControl error : " + inErr);
                    Show(false);
                });
            }
            else
            {
                Debug.LogError("[ModelCoOwnerIconController][OnRemoveCoOwnerBtnClick] coOwnerId is null or empty");
            }
            Debug.Log("[ModelCoOwnerIconController][OnRemoveCoOwnerBtnClick][Leave]");
        }
    }
}
