/*
 * Handles the remove button on the co-owner icon. It reads the comma-separated co-owner ids from
 * the parent window's published data and asks the status bar controller to remove each id in turn.
 * The icon hides itself when a removal reports back, whether it succeeded or failed.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// The co-owner icon on a window's status bar: the owner removes the co-owners with it
    /// </summary>
    public class PDSStatusBarCoOwnerIconController : MonoBehaviour
    {
        [SerializeField] private PDSStatusBarBaseController statusBarController = null;

        public void Show(bool inShow)
        {
            gameObject.SetActive(inShow);
        }

        public void OnRemoveCoOwnerBtnClick()
        {
            Debug.Log("[PDSStatusBarCoOwnerIconController][OnRemoveCoOwnerBtnClick][Enter]");
            // The ids come from the parent window's published data, so every link in this chain
            // must be set. If any link is missing, the click is logged and ignored.
            if (null == statusBarController || null == statusBarController.ParentUiStackObj || null == statusBarController.ParentUiStackObj.MyPublishedContentWindowData)
            {
                Debug.LogError("[PDSStatusBarCoOwnerIconController][OnRemoveCoOwnerBtnClick] status bar or published data is null");
                return;
            }

            string tempCoOwnerIds = statusBarController.ParentUiStackObj.MyPublishedContentWindowData.coOwnerIds;
            if (string.IsNullOrEmpty(tempCoOwnerIds))
            {
                Debug.LogError("[PDSStatusBarCoOwnerIconController][OnRemoveCoOwnerBtnClick] no co-owner");
                return;
            }

            // Empty pieces are skipped, so "a,,b" or a trailing comma sends removals for a and b
            // only, one request per id.
            foreach (string tempId in tempCoOwnerIds.Split(','))
            {
                if (string.IsNullOrEmpty(tempId))
                {
                    continue;
                }

                // Both callbacks hide the icon, so the first callback to run hides it, even if
                // other removals have not replied yet.
                statusBarController.RemoveCoOwner(tempId,
                    (string inStr) => {
                        Debug.Log("[PDSStatusBarCoOwnerIconController][OnRemoveCoOwnerBtnClick] removed co-owner : " + tempId);
                        Show(false);
                    },
                    (string inErr) => {
                        Debug.LogError("[PDSStatusBarCoOwnerIconController][OnRemoveCoOwnerBtnClick] error : " + inErr);
                        Show(false);
                    });
            }
            Debug.Log("[PDSStatusBarCoOwnerIconController][OnRemoveCoOwnerBtnClick][Leave]");
        }
    }
}
