/*
 * Shows a confirm dialog and keeps its two callbacks until one of its buttons is pressed. A dialog
 * marked not to show again is never shown: its confirm callback runs at once and neither callback
 * is kept.
 */
using System;
using UnityEngine;
using VRMeeting.Dialog;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// The confirm dialog of a whiteboard window (clear the canvas?): confirm runs the action, cancel the other; a
    /// dialog the user asked not to show again is confirmed at once.
    /// </summary>
    public class PDSContentWindowWhiteboardDialogController : MonoBehaviour
    {
        [SerializeField] private GameObject dialogRoot;

        private Action onConfirm;
        private Action onCancel;

        public void Open(string dialogId, Action inOnConfirm, Action inOnCancel)
        {
            string option;
            // A missing dialog manager counts as not marked, so the dialog is shown.
            if (VRMeetingDialogManager.instance != null && VRMeetingDialogManager.instance.GetDontShowAgain(dialogId, out option))
            {
                inOnConfirm?.Invoke();
                return;
            }
            onConfirm = inOnConfirm;
            onCancel = inOnCancel;
            if (dialogRoot != null)
            {
                dialogRoot.SetActive(true);
            }
        }

        public void OnConfirmBtnClick()
        {
            // The callback is taken before Hide clears the fields and is run after it. This way a
            // callback that opens the dialog again keeps its new callbacks.
            Action action = onConfirm;
            Hide();
            action?.Invoke();
        }

        public void OnCancelBtnClick()
        {
            Action action = onCancel;
            Hide();
            action?.Invoke();
        }

        private void Hide()
        {
            onConfirm = null;
            onCancel = null;
            if (dialogRoot != null)
            {
                dialogRoot.SetActive(false);
            }
        }
    }
}
