/*
 * Callers drive the prepare menu through setters: the owner status, the error line, the two button
 * flags, the alpha and the loading icon. The button flags change nothing on screen. They only
 * decide whether a click handler passes the click on to its callback. Callers set the callbacks as
 * properties and should call Init before each use.
 */
using System;
using TMPro;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.UserRole;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// The menu in front of someone's personal office: the owner's status, the request (knock) and cancel buttons (each
    /// calls its callback while it is enabled), an error line, and a loading icon while the office channel is joined.
    /// </summary>
    public class OfficePrepareMenuController : MenuController
    {
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private TextMeshProUGUI ownerStatusText;
        [SerializeField] private TextMeshProUGUI errorText;
        [SerializeField] private GameObject loadingIcon;

        /// <summary>
        /// Plain flags, not the buttons' interactable state: a disabled button can still be
        /// clicked, but the click is dropped.
        /// </summary>
        private bool isRequestButtonEnabled;
        private bool isCancelButtonEnabled;

        public Action OnRequestButtonClickedCallback { get; set; }
        public Action OnCancelButtonClickedCallback { get; set; }

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        /// <summary>
        /// Resets to the waiting state. The status is Unknown and there is no error. Requesting is
        /// blocked until a caller enables it, cancel is available, alpha is full and the loading
        /// icon shows.
        /// </summary>
        public void Init()
        {
            SetOwnerStatus(OwnerStatus.Unknown);
            SetErrorText(string.Empty);
            SetRequestButtonEnabled(false);
            SetCancelButtonEnabled(true);
            SetCanvasGroupAlpha(1f);
            SetLoadingIconActive(true);
        }

        public void SetOwnerStatus(OwnerStatus status)
        {
            // Shows the enum member's name as is; for example, OwnerStatus.Unknown shows
            // "Unknown".
            ownerStatusText.text = status.ToString();
        }

        public void SetErrorText(string text)
        {
            errorText.text = text;
        }

        public void SetRequestButtonEnabled(bool enabled)
        {
            isRequestButtonEnabled = enabled;
        }

        public void SetCancelButtonEnabled(bool enabled)
        {
            isCancelButtonEnabled = enabled;
        }

        public void SetCanvasGroupAlpha(float alpha)
        {
            canvasGroup.alpha = alpha;
        }

        public void SetLoadingIconActive(bool active)
        {
            loadingIcon.SetActive(active);
        }

        /// <summary>
        /// A click while the flag is off, or with no callback set, does nothing.
        /// </summary>
        public void OnRequestButtonClicked()
        {
            if (isRequestButtonEnabled)
            {
                OnRequestButtonClickedCallback?.Invoke();
            }
        }

        public void OnCancelButtonClicked()
        {
            if (isCancelButtonEnabled)
            {
                OnCancelButtonClickedCallback?.Invoke();
            }
        }
    }
}
