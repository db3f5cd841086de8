/*
 * Drives one reusable message dialog: a caller sets the type, texts, callbacks and placement flags
 * through the setters, then calls Open, and the button handlers later act on that state.
 * SetDialogType decides whether the cancel button and the check box show, and the confirm and
 * cancel handlers take an active check box as the sign that its value must be saved through
 * SaveCheckBox. The box is saved either on every click or once with the pressed button, as
 * applyCheckboxValueImmediately chooses, and waitSaveCompleted can hold the confirm callback until
 * that save answers. While following is on, LateUpdate keeps the dialog at a fixed offset from the
 * camera rig.
 */
using System;
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Dialog;
using VRMeeting.UI;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The common message dialog: localized title, message and button labels, confirm/cancel callbacks, an optional
    /// "don't show again" check box (kept through VRMeetingDialogManager), and where it stands (in front of the
    /// player, or following the user at a position).
    /// </summary>
    public class CommonConfirmMessageMenuController : MenuController
    {
        [SerializeField]
        private TextMeshProUGUI titleText;
        [SerializeField]
        private TextMeshProUGUI messageText;
        [SerializeField]
        private TextMeshProUGUI confirmButtonText;
        [SerializeField]
        private TextMeshProUGUI cancelButtonText;
        [SerializeField]
        private GameObject cancelButton;
        [SerializeField]
        private GameObject checkBox;
        [SerializeField]
        private GameObject checkBoxChecked;

        private Action confirmedCallback;
        private Action canceledCallback;
        private string dialogId = "";
        /// <summary>
        /// Read only by the cancel handler to decide whether a cancel answer is saved; Confirm
        /// stays in effect until SetDialogType runs.
        /// </summary>
        private VRMeetingDialogManager.DialogType dialogType = VRMeetingDialogManager.DialogType.Confirm;
        private bool isChecked;
        private bool applyCheckboxValueImmediately;
        private bool waitSaveCompleted;
        private bool alwaysMoveInFrontOfPlayer;
        private bool followUser;
        // The dialog's offset from the camera rig while it follows the user.
        private Vector3 followPosition;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        private static string Localized(string key)
        {
            string text = SmartLocalization.LanguageManager.Instance.GetTextValue(key);
            // Falls back to the key itself when the lookup gives null or empty text, so a missing
            // entry shows its key instead of a blank label.
            return string.IsNullOrEmpty(text) ? key : text;
        }

        public void SetDialogId(string id)
        {
            dialogId = id;
        }

        public void SetDialogType(VRMeetingDialogManager.DialogType type)
        {
            dialogType = type;
            // The cancel button is hidden only for the two single-button types, Confirm and
            // ConfirmWithCheckBox; the check box shows for the three check-box types, so
            // ConfirmCancelWithCheckBoxOption gets both.
            cancelButton.SetActive(type != VRMeetingDialogManager.DialogType.Confirm && type != VRMeetingDialogManager.DialogType.ConfirmWithCheckBox);
            checkBox.SetActive(type == VRMeetingDialogManager.DialogType.ConfirmWithCheckBox
                || type == VRMeetingDialogManager.DialogType.ConfirmCancelWithCheckBox
                || type == VRMeetingDialogManager.DialogType.ConfirmCancelWithCheckBoxOption);
        }

        public void SetTitle(string localizationKey)
        {
            titleText.text = Localized(localizationKey);
        }

        // A line put before the message (ModelViewingDevice puts the model's file name there).
        public void SetMessage(string localizationKey, string prefix)
        {
            messageText.text = prefix + Localized(localizationKey);
        }

        /// <summary>
        /// A call with exactly one extra string binds to the prefix overload above, since C#
        /// prefers the non-params form; this one is reached with no extra argument, two or more, or
        /// an explicit array.
        /// </summary>
        public void SetMessage(string localizationKey, params string[] msgParams)
        {
            string message = Localized(localizationKey);
            // Formats only when there is an argument that is not a lone empty string:
            // SetMessage(key) or an array holding one empty string leaves the localized text as it
            // is, braces included, while two values fill {0} and {1}.
            if (msgParams != null && msgParams.Length > 0 && !(msgParams.Length == 1 && string.IsNullOrEmpty(msgParams[0])))
            {
                message = string.Format(message, msgParams);
            }
            messageText.text = message;
        }

        public void SetConfirmButtonText(string localizationKey)
        {
            confirmButtonText.text = Localized(localizationKey);
        }

        public void SetCancelButtonText(string localizationKey)
        {
            cancelButtonText.text = Localized(localizationKey);
        }

        public void SetConfirmedCallback(Action callback)
        {
            confirmedCallback = callback;
        }

        public void SetCanceledCallback(Action callback)
        {
            canceledCallback = callback;
        }

        public void SetApplyCheckboxValueImmediately(bool value)
        {
            applyCheckboxValueImmediately = value;
        }

        public void SetWaitSaveCompleted(bool value)
        {
            waitSaveCompleted = value;
        }

        public void SetAlwaysMoveInFrontOfPlayer(bool value)
        {
            alwaysMoveInFrontOfPlayer = value;
        }

        public void AlwaysFollowUser(bool follow, Vector3 position)
        {
            followUser = follow;
            // The offset is measured against the rig's position at this moment, even when follow
            // is false; LateUpdate adds it back to the rig's later position. The CameraRigTracker
            // is disabled in both cases and nothing here turns it on again.
            followPosition = position - VRSystem.instance.CameraRigRoot.transform.position;
            CameraRigTracker cameraRigTracker = GetComponent<CameraRigTracker>();
            if (cameraRigTracker != null)
            {
                cameraRigTracker.enabled = false;
            }
            if (follow)
            {
                transform.position = position;
            }
        }

        public override void Open(Action openCompleteCallback = null)
        {
            if (alwaysMoveInFrontOfPlayer && VRMeetingFrontMenuManager.instance != null)
            {
                // Moved before base.Open so the dialog opens at the new spot; 2.5f is handed to
                // the front menu manager as it is.
                transform.position = VRMeetingFrontMenuManager.instance.GetCurrentInFrontOfPlayerPosition(2.5f);
            }
            base.Open(openCompleteCallback);
        }

        private void LateUpdate()
        {
            if (followUser)
            {
                // LateUpdate comes after every Update of the frame, so the rig's movement for this
                // frame is already in its position.
                transform.position = VRSystem.instance.CameraRigRoot.transform.position + followPosition;
            }
        }

        public void OnCheckBoxClicked()
        {
            isChecked = !isChecked;
            checkBoxChecked.SetActive(isChecked);
            if (applyCheckboxValueImmediately)
            {
                SaveCheckBox(null);
            }
        }

        public void OnConfirmButtonClicked()
        {
            // An active check box marks a dialog with a box; with immediate saving each click
            // already saved the value, so nothing is saved here.
            if (checkBox.activeSelf && !applyCheckboxValueImmediately)
            {
                if (waitSaveCompleted)
                {
                    // The callback runs once the choice is kept on the server.
                    SaveCheckBox(saved => confirmedCallback?.Invoke(), VRMeetingDialogManager.DialogOptionOk);
                    // Returning keeps the callback from running twice; it runs even when the save
                    // reports false, including the early false from SaveCheckBox.
                    return;
                }
                // Without waiting, the save is only started and the callback runs at once, before
                // the save has answered.
                SaveCheckBox(null, VRMeetingDialogManager.DialogOptionOk);
            }
            confirmedCallback?.Invoke();
        }

        public void OnCancelButtonClicked()
        {
            // An option dialog's box keeps the cancel answer too.
            if (checkBox.activeSelf && !applyCheckboxValueImmediately && dialogType == VRMeetingDialogManager.DialogType.ConfirmCancelWithCheckBoxOption)
            {
                SaveCheckBox(null, VRMeetingDialogManager.DialogOptionCancel);
            }
            canceledCallback?.Invoke();
        }

        // option: the button pressed (DialogOptionOk or DialogOptionCancel), with which VRMeetingDialogManager.OpenDialog
        // answers an option dialog kept with its box.
        private void SaveCheckBox(Action<bool> onSaved, string option = "")
        {
            // With no dialog id or no manager nothing is kept, yet onSaved still gets false, so a
            // confirm callback waiting on it still runs.
            if (string.IsNullOrEmpty(dialogId) || VRMeetingDialogManager.instance == null)
            {
                onSaved?.Invoke(false);
                return;
            }
            VRMeetingDialogManager.instance.SaveDontShowAgain(dialogId, isChecked, option, onSaved);
        }
    }
}
