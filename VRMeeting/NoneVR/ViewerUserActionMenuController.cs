/*
 * Runs one user's action menu for the 2D viewer. SetUserInfo binds the menu to a user, and the
 * private-talk and pin buttons report that user's id through public callbacks. The pin state is
 * kept here; it is toggled on each pin click and reset whenever the menu is bound to a different
 * user.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.NoneVR
{
    /// <summary>
    /// The 2D viewer's action menu of one user (shown over his item or avatar): invite him to a private talk, pin or unpin him.
    /// </summary>
    public class ViewerUserActionMenuController : MonoBehaviour
    {
        public Action<string> privateTalkButtonClickCb;
        public Action<string, bool> pinButtonClickCb;

        [SerializeField] private GameObject uiRoot;
        [SerializeField] private Button privateTalkButton;
        [SerializeField] private Button pinButton;
        [SerializeField] private Text userNameText;
        [SerializeField] private RawImage snapshotImage;

        private string userId = "";
        private bool isPinned;

        private void Awake()
        {
            if (privateTalkButton != null)
            {
                // Listeners are wired once in Awake; a button left unassigned never reports.
                privateTalkButton.onClick.AddListener(OnPrivateTalkButtonClick);
            }
            if (pinButton != null)
            {
                pinButton.onClick.AddListener(OnPinButtonClick);
            }
        }

        public void SetUserInfo(string inUserId, string inUserName, Material inSnapshotMat)
        {
            if (userId != inUserId)
            {
                // Rebinding the same user keeps the current pin state, while a new user starts
                // unpinned.
                isPinned = false;
            }
            userId = inUserId;
            if (userNameText != null)
            {
                userNameText.text = inUserName;
            }
            if (snapshotImage != null)
            {
                snapshotImage.material = inSnapshotMat;
            }
        }

        // No animation here: the menu shows or hides at once either way
        public void SetUiVisible(bool isVisible, bool isAnimated = true)
        {
            (uiRoot != null ? uiRoot : gameObject).SetActive(isVisible);
        }

        public void OnPrivateTalkButtonClick()
        {
            if (privateTalkButtonClickCb != null)
            {
                privateTalkButtonClickCb(userId);
            }
        }

        public void OnPinButtonClick()
        {
            // Toggles before reporting, so the callback receives the new state: the first click
            // after binding a new user sends true.
            isPinned = !isPinned;
            if (pinButtonClickCb != null)
            {
                pinButtonClickCb(userId, isPinned);
            }
        }
    }
}
