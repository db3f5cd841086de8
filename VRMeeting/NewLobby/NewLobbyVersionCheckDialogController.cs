/*
 * Fills the board's labels from the given strings. Each label's parent object is shown only when
 * its text is non-empty, so any row can be left out by passing null or empty. Only the confirm
 * callback is kept; the confirm button hands it the state of the "don't show again" toggle.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// The lobby's version check board: title, content, a link to the website, confirm/cancel buttons and a
    /// "don't show again" box; an element without text is hidden. Confirm passes on whether the box is ticked.
    /// </summary>
    public class NewLobbyVersionCheckDialogController : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI titleText;
        [SerializeField]
        private TextMeshProUGUI contentText;
        [SerializeField]
        private TextMeshProUGUI linkText;
        [SerializeField]
        private TextMeshProUGUI confirmButtonText;
        [SerializeField]
        private TextMeshProUGUI cancelButtonText;
        [SerializeField]
        private TextMeshProUGUI dontShowAgainText;
        [SerializeField]
        private Toggle dontShowAgainToggle;

        private Action<bool> confirmCallback;

        public void InitCommonDialog(string title, string content, string link, string confirmText, string cancelText,
            string dontShowAgain, Action<bool> onConfirm, Action<bool> onCancel, Action onLink)
        {
            SetText(titleText, title);
            SetText(contentText, content);
            SetText(linkText, link);
            SetText(confirmButtonText, confirmText);
            SetText(cancelButtonText, cancelText);
            SetText(dontShowAgainText, dontShowAgain);
            confirmCallback = onConfirm;
        }

        /// <summary>
        /// The label's parent is toggled rather than the label itself, so the frame or button
        /// around the text disappears with it. For example, dontShowAgain "" sets the text to ""
        /// and hides the toggle's row. A null label is skipped.
        /// </summary>
        private static void SetText(TextMeshProUGUI label, string text)
        {
            if (label == null)
            {
                return;
            }
            label.text = text ?? "";
            label.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(text));
        }

        /// <summary>
        /// A missing toggle counts as unticked, so confirm then passes false.
        /// </summary>
        private bool DontShowAgain
        {
            get { return dontShowAgainToggle != null && dontShowAgainToggle.isOn; }
        }

        public void OnConfirmBtnClicked()
        {
            // Before InitCommonDialog the callback is null and a click does nothing; a new
            // InitCommonDialog replaces the earlier callback.
            confirmCallback?.Invoke(DontShowAgain);
        }
    }
}
