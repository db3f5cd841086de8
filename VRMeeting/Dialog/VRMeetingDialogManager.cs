/*
 * Manages every modal confirm dialog the app shows through one shared set of dialog controllers,
 * with one controller per dialog type. A caller's OpenDialog request takes one of four paths. It
 * may be answered at once from a saved "don't show again" choice. It may be dropped as a
 * duplicate. It may be queued behind an open dialog of equal or higher priority. Otherwise it
 * becomes the current dialog, and it preempts and re-queues a lower-priority one. The current
 * dialog is shown one frame later by OpenDialogCoroutine. When a button is pressed,
 * OnDialogConfirmed or OnDialogCanceled runs the caller's callback and then calls CloseDialog.
 * CloseDialog's close callback, PopupNextDialog, opens the next queued dialog, taking the highest
 * priority first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.SavedData;
using VRMeeting.UI;

namespace VRMeeting.Dialog
{
    /// <summary>
    /// Scene singleton that holds the queue, the current dialog and the cached controllers. All
    /// state lives on one instance, so every caller must go through instance.
    /// </summary>
    public class VRMeetingDialogManager : MonoBehaviour
    {

        /// <summary>
        /// Dialog ids act as keys in four places: the same-id check in OpenDialog, queue
        /// de-duplication, RemoveQueuedDialog and the per-dialog saved "don't show again" settings.
        /// </summary>
        public const string DialogIdQuitAppAndSignOut = "QuitAppAndSignOutDialog";
        public const string DialogIdLeaveMeeting = "LeaveMeetingDialog";
        public const string DialogIdCleanRoom = "ClearRoom";
        public const string DialogIdSwitchCamera = "SwitchCameraDialog";
        public const string DialogIdResetSettings = "ResetSettingsDialog";
        public const string DialogIdLaterResetSettings = "ResetLaterSettingsDialog";
        public const string DialogIdLocationPermission = "LocationPermissionDialog";
        public const string DialogIdDetectDifferentHeight = "DetectDifferentHeightDialog";
        public const string DialogIdVersionCheck = "VersionCheckDialog";
        public const string DialogIdClearWhiteboardCanvas = "ClearWhiteboardCanvasDialog";
        public const string DialogIdDeleteWhiteboard = "DeleteWhiteboardDialog";
        public const string DialogIdEnableHandTracking = "EnableHandTrackingDialog";
        public const string DialogIdStopPrivateTalkWhenEnter360Mode = "StopPrivateTalkDialogWhenEnter360Mode";
        public const string DialogIdEnter360Mode = "Enter360ModeDialog";
        public const string DialogIdEnter360ModeCanRejoin = "Enter360ModeCanRejoinDialog";
        public const string DialogIdClearNote = "ClearNoteDialog";
        public const string DialogIdUploadAndClearNote = "UploadAndClearNoteDialog";

        /// <summary>
        /// Values stored as a dialog's saved option for ConfirmCancelWithCheckBoxOption. OpenDialog
        /// compares against them to decide which callback to replay when the dialog is suppressed.
        /// </summary>
        public const string DialogOptionOk = "DialogOptionOk";
        public const string DialogOptionCancel = "DialogOptionCancel";

        public const string DialogIdUpgrade = "DialogUpgrade";
        public const string DialogIdRoomInfoForHostCode = "RoomInfoForHostCodeDialogue";
        public const string DialogIdRoomInfoForGuestCode = "RoomInfoForGuestCodeDialogue";
        public const string DialogIdPersonalOfficeOwnerSuspendTimeout = "PersonalOfficeOwnerSuspendTimeoutDialog";
        public const string DialogId3dModelDisableAutoRotate = "3dModelDisableAutoRotateDialog";

        /// <summary>
        /// Order matters: priorities are compared by their enum value, with Info lowest. A larger
        /// value preempts an open dialog, and an equal or smaller value waits in the queue.
        /// </summary>
        public enum DialogPriority { Info, Warning, Error, Boundary }

        /// <summary>
        /// The type chooses the prefab in OpenDialogCoroutine and whether a cancel handler is
        /// wired. The three CheckBox types also consult the saved "don't show again" setting before
        /// anything opens.
        /// </summary>
        public enum DialogType { Confirm, ConfirmCancel, ConfirmWithCheckBox, ConfirmCancelWithCheckBox, ConfirmCancelWithCheckBoxOption }

        /// <summary>
        /// Snapshot of one OpenDialog request, with its callbacks, so that it can sit in
        /// waitForPopupDialogs and be replayed later with the same arguments.
        /// </summary>
        private class DialogData
        {
            public string dialogId;
            public DialogPriority dialogPriority;
            public DialogType dialogType;
            public string dialogTitleLocalizationKey;
            public string dialogContentLocalizationKey;
            public Action confirmButtonCallback;
            public Action cancelButtonCallback;
            public string confirmButtonLocalizationKey;
            public string cancelButtonLocalizationKey;
            public bool alwaysMoveInFrontOfPlayer;
            public bool useStringFormatInMsg;
            public string[] msgParms;

            public DialogData() { }

            public DialogData(string dialogId, DialogPriority dialogPriority, DialogType dialogType, string dialogTitleLocalizationKey, string dialogContentLocalizationKey, string confirmButtonLocalizationKey, string cancelButtonLocalizationKey, Action confirmButtonCallback, Action cancelButtonCallback, bool alwaysMoveInFrontOfPlayer, bool useStringFormatInMsg = false, string[] msgParms = null)
            {
                this.dialogId = dialogId;
                this.dialogPriority = dialogPriority;
                this.dialogType = dialogType;
                this.dialogTitleLocalizationKey = dialogTitleLocalizationKey;
                this.dialogContentLocalizationKey = dialogContentLocalizationKey;
                this.confirmButtonCallback = confirmButtonCallback;
                this.cancelButtonCallback = cancelButtonCallback;
                this.confirmButtonLocalizationKey = confirmButtonLocalizationKey;
                this.cancelButtonLocalizationKey = cancelButtonLocalizationKey;
                this.alwaysMoveInFrontOfPlayer = alwaysMoveInFrontOfPlayer;
                this.useStringFormatInMsg = useStringFormatInMsg;
                this.msgParms = msgParms;
            }

            /// <summary>
            /// Field-by-field copy. It is needed because OpenDialog overwrites currentDialogData's
            /// fields in place, so a preempted dialog must be queued as a separate object, or the
            /// new dialog's values would overwrite it.
            /// </summary>
            public DialogData(DialogData dialogData)
            {
                dialogId = dialogData.dialogId;
                dialogPriority = dialogData.dialogPriority;
                dialogType = dialogData.dialogType;
                dialogTitleLocalizationKey = dialogData.dialogTitleLocalizationKey;
                dialogContentLocalizationKey = dialogData.dialogContentLocalizationKey;
                confirmButtonCallback = dialogData.confirmButtonCallback;
                cancelButtonCallback = dialogData.cancelButtonCallback;
                confirmButtonLocalizationKey = dialogData.confirmButtonLocalizationKey;
                cancelButtonLocalizationKey = dialogData.cancelButtonLocalizationKey;
                alwaysMoveInFrontOfPlayer = dialogData.alwaysMoveInFrontOfPlayer;
                useStringFormatInMsg = dialogData.useStringFormatInMsg;
                msgParms = dialogData.msgParms;
            }
        }

        /// <summary>
        /// Added to the player-relative position when a dialog is set to follow the user
        /// (alwaysMoveInFrontOfPlayer false).
        /// </summary>
        [SerializeField] private Vector3 confirmMessageMenuPosOffset = Vector3.zero;

        /// <summary>
        /// Cached result of the scene search in instance. It stays null until the first access
        /// finds an object.
        /// </summary>
        private static VRMeetingDialogManager dialogManager;
        /// <summary>
        /// One FIFO list per priority. Lists are created on first use by QueueDialog and read
        /// front-first by PopupNextDialog.
        /// </summary>
        private Dictionary<DialogPriority, List<DialogData>> waitForPopupDialogs = new Dictionary<DialogPriority, List<DialogData>>();
        /// <summary>
        /// The dialog now shown or about to be shown. It is null when none is open, and it is
        /// mutated in place rather than replaced while a dialog is current.
        /// </summary>
        private DialogData currentDialogData;
        /// <summary>
        /// Every type starts with a null entry, so the indexer never throws. OpenDialogCoroutine
        /// fills each entry on first use and then reuses that controller for later dialogs of the
        /// same type.
        /// </summary>
        private Dictionary<DialogType, CommonConfirmMessageMenuController> dialogMenuControllers = new Dictionary<DialogType, CommonConfirmMessageMenuController>() {
            { DialogType.Confirm, null },
            { DialogType.ConfirmCancel, null },
            { DialogType.ConfirmWithCheckBox, null },
            { DialogType.ConfirmCancelWithCheckBox, null },
            { DialogType.ConfirmCancelWithCheckBoxOption, null }
        };

        /// <summary>
        /// Lazily finds the first VRMeetingDialogManager in the scene and caches it. If none exists
        /// it logs an error and returns null, and it searches again on the next access.
        /// </summary>
        public static VRMeetingDialogManager instance
        {
            get
            {
                if (!dialogManager)
                {
                    dialogManager = FindObjectOfType(typeof(VRMeetingDialogManager)) as VRMeetingDialogManager;

                    if (!dialogManager)
                    {
                        Debug.LogError("There need to be one active VRMeetingDialogManager script on a GameObject in your scene.");
                    }
                }

                return dialogManager;
            }
        }

        /// <summary>
        /// Only controllers created through OpenDialog are counted. A dialog built by
        /// InstantiateDialog is not in dialogMenuControllers, so it never makes this return true.
        /// </summary>
        public bool IsAnyDialogOpened()
        {
            if (dialogMenuControllers != null)
            {
                foreach (var controller in dialogMenuControllers) {
                    if (controller.Value != null && controller.Value.gameObject.activeInHierarchy)
                    {
                        return true;
                    }    
                }
            }
            return false;
        }

        /// <summary>
        /// Convenience overload that passes empty button keys. OpenDialogCoroutine skips
        /// SetConfirmButtonText and SetCancelButtonText for empty keys, so the prefab's own button
        /// labels stay.
        /// </summary>
        public void OpenDialog(string dialogId, DialogPriority priority, DialogType dialogType, string messageBoxTitleLocalizationKey, string messageBoxContentLocalizationKey, Action confirmButtonCallback, Action cancelButtonCallback = null, bool alwaysMoveInFrontOfPlayer = true, bool useStringFormatInMsg = false, string[] msgParms = null)
        {
            OpenDialog(dialogId, priority, dialogType, messageBoxTitleLocalizationKey, messageBoxContentLocalizationKey, "", "", confirmButtonCallback, cancelButtonCallback, alwaysMoveInFrontOfPlayer, useStringFormatInMsg, msgParms);
        }

        /// <summary>
        /// The order of checks matters: saved suppression, then the same-id check, then queueing
        /// behind an equal or higher priority, then preemption of a lower one. Only a request that
        /// passes all four becomes currentDialogData and starts the display coroutine.
        /// </summary>
        public void OpenDialog(string dialogId, DialogPriority priority, DialogType dialogType, string messageBoxTitleLocalizationKey, string messageBoxContentLocalizationKey, string messageBoxConfirmButtonLocalizationKey, string messageBoxCancelButtonLocalizationKey, Action confirmButtonCallback, Action cancelButtonCallback = null, bool alwaysMoveInFrontOfPlayer = true, bool useStringFormatInMsg = false, string[] msgParms = null)
        {
            // Checkbox dialogs the user chose not to show again never open. The remembered answer
            // is replayed synchronously and nothing is queued.
            if (IsCheckBoxDialog(dialogType)) {
                string option = "";
                if (GetDontShowAgain(dialogId, out option)) {
                    if (dialogType == DialogType.ConfirmWithCheckBox || dialogType == DialogType.ConfirmCancelWithCheckBox)
                    {
                        Debug.Log("[CommonConfirmMessageMenuController][OpenDialog] Don't Show Again is set. Do not open dialog and call confirmButtonCallback");
                        if (confirmButtonCallback != null) {
                            confirmButtonCallback();
                        }
                    } else if (dialogType == DialogType.ConfirmCancelWithCheckBoxOption)
                    {
                        // If the saved option matches neither constant, neither callback runs, but
                        // the method still returns at the end of this block without opening
                        // anything.
                        if (option == DialogOptionOk)
                        {
                            Debug.Log("[CommonConfirmMessageMenuController][OpenDialog] Don't Show Again is set. Do not open dialog and call confirmButtonCallback");
                            if (confirmButtonCallback != null)
                            {
                                confirmButtonCallback();
                            }
                        }
                        else if (option == DialogOptionCancel)
                        {
                            Debug.Log("[CommonConfirmMessageMenuController][OpenDialog] Don't Show Again is set. Do not open dialog and call cancelButtonCallback");
                            if (cancelButtonCallback != null)
                            {
                                cancelButtonCallback();
                            }
                        }
                    }

                    return;
                }
            }

            // A second request for the dialog already current is ignored even if its texts or
            // callbacks differ. An empty or null id never counts as a duplicate.
            if (currentDialogData != null && !string.IsNullOrEmpty(dialogId) && currentDialogData.dialogId == dialogId)
            {
                Debug.Log("[VRMeetingDialogManager][OpenDialog] Dialog has been showed: " + dialogId);
                return;
            }

            // Equal priority counts as blocked here. For example, with a Warning dialog open, a
            // new Warning or Info request is queued, while an Error request falls through to the
            // preemption below.
            if (IsHighPriorityDialogAppeared(priority))
            {
                Debug.Log("[VRMeetingDialogManager][OpenDialog] High priority dialog showed. Queue the new dialog: " + dialogId);
                QueueDialog(dialogId, priority, dialogType, messageBoxTitleLocalizationKey, messageBoxContentLocalizationKey, messageBoxConfirmButtonLocalizationKey, messageBoxCancelButtonLocalizationKey, confirmButtonCallback, cancelButtonCallback, alwaysMoveInFrontOfPlayer, useStringFormatInMsg, msgParms);
                return;
            }

            // When reached with a current dialog, that dialog always has lower priority. It is
            // re-queued as a copy under its own priority and its controller is closed without a
            // PopupNextDialog callback, so it returns only after the new dialog closes.
            if (currentDialogData != null && currentDialogData.dialogPriority < priority)
            {
                Debug.Log("[VRMeetingDialogManager][OpenDialog] Previous dialog is low priority. Close previous dialog and add to queue: " + currentDialogData.dialogId);
                QueueDialog(new DialogData(currentDialogData));
                if (dialogMenuControllers[currentDialogData.dialogType] != null)
                {
                    dialogMenuControllers[currentDialogData.dialogType].Close();
                }
            }

            if (currentDialogData == null)
            {
                currentDialogData = new DialogData();
            }

            // Fields are overwritten in place. Any coroutine still pending for the previous id
            // will therefore see a different dialogId and abort.
            currentDialogData.dialogId = dialogId;
            currentDialogData.dialogPriority = priority;
            currentDialogData.dialogType = dialogType;
            currentDialogData.dialogTitleLocalizationKey = messageBoxTitleLocalizationKey;
            currentDialogData.dialogContentLocalizationKey = messageBoxContentLocalizationKey;
            currentDialogData.confirmButtonCallback = confirmButtonCallback;
            currentDialogData.cancelButtonCallback = cancelButtonCallback;
            currentDialogData.confirmButtonLocalizationKey = messageBoxConfirmButtonLocalizationKey;
            currentDialogData.cancelButtonLocalizationKey = messageBoxCancelButtonLocalizationKey;
            currentDialogData.alwaysMoveInFrontOfPlayer = alwaysMoveInFrontOfPlayer;
            currentDialogData.useStringFormatInMsg = useStringFormatInMsg;
            currentDialogData.msgParms = msgParms;
            // Display is deferred to a coroutine so the controller work happens on the next frame,
            // after any further OpenDialog calls made in this frame have settled which dialog is
            // current.
            StartCoroutine(OpenDialogCoroutine(dialogId, dialogType, messageBoxTitleLocalizationKey, messageBoxContentLocalizationKey, messageBoxConfirmButtonLocalizationKey, messageBoxCancelButtonLocalizationKey, confirmButtonCallback, cancelButtonCallback, alwaysMoveInFrontOfPlayer, useStringFormatInMsg, msgParms));
        }

        /// <summary>
        /// Builds or reuses the controller for the type, positions it, loads texts and wires the
        /// manager's own confirm and cancel handlers. It then opens the controller and shows the
        /// shared backdrop.
        /// </summary>
        private IEnumerator OpenDialogCoroutine(string dialogId, DialogType dialogType, string messageBoxTitleLocalizationKey, string messageBoxContentLocalizationKey, string messageBoxConfirmButtonLocalizationKey, string messageBoxCancelButtonLocalizationKey, Action confirmButtonCallback, Action cancelButtonCallback = null, bool alwaysMoveInFrontOfPlayer = false, bool useStringFormatInMsg = false, string[] msgParms = null)
        {
            yield return null;
            // Staleness check after the one-frame wait. For example, if Info "A" and then Error
            // "B" are requested in the same frame, A's coroutine finds dialogId "B" and exits,
            // leaving only B's coroutine to draw.
            if (currentDialogData == null || currentDialogData.dialogId != dialogId)
            {
                yield break;
            }
            Debug.Log("[VRMeetingDialogManager][OpenDialogCoroutine] Open dialog: " + dialogId);

            // The first dialog of each type instantiates its prefab. Both checkbox-with-cancel
            // types share one prefab, and so also share its cached controller.
            if (dialogMenuControllers[dialogType] == null)
            {
                GameObject prefab = null;
                switch (dialogType)
                {
                    case DialogType.Confirm:
                        prefab = VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmMessageMenuPrefab;
                        break;
                    case DialogType.ConfirmCancel:
                        prefab = VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmOrCancelMessageMenuPrefab;
                        break;
                    case DialogType.ConfirmWithCheckBox:
                        prefab = VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmMessageMenuWithCheckBoxPrefab;
                        break;
                    case DialogType.ConfirmCancelWithCheckBox:
                    case DialogType.ConfirmCancelWithCheckBoxOption:
                        prefab = VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmOrCancelMessageMenuWithCheckBoxPrefab;
                        break;
                    default:
                        Debug.LogError("[VRMeetingDialogManager][DisplayDialogCoroutine] Invalid dialog type.");
                        yield break;
                }

                // New dialogs spawn 2.5 units in front of the player when
                // alwaysMoveInFrontOfPlayer is set. Otherwise they spawn at a fixed world point,
                // (0, 1.6, 2), rotated 180 degrees about Y.
                Vector3 newPos = alwaysMoveInFrontOfPlayer ? (VRMeetingFrontMenuManager.instance.GetCurrentInFrontOfPlayerPosition(2.5f)) : new Vector3(0, 1.6f, 2);
                GameObject dialog = Instantiate(prefab, newPos, Quaternion.Euler(0, 180, 0));
                dialogMenuControllers[dialogType] = dialog.GetComponent<CommonConfirmMessageMenuController>();
                // Turned to face the point supplied by the front menu manager for this transform,
                // so the text faces the player.
                dialogMenuControllers[dialogType].transform.LookAt(VRMeetingFrontMenuManager.instance.GetCurrentInFrontOfPlayerLookAtPosition(dialogMenuControllers[dialogType].transform));
            }
            else if (alwaysMoveInFrontOfPlayer)
            {
                // A reused controller is moved in front of the player again only when asked.
                // Otherwise it keeps the position from its last use.
                dialogMenuControllers[dialogType].transform.position = VRMeetingFrontMenuManager.instance.GetCurrentInFrontOfPlayerPosition(2.5f);
                dialogMenuControllers[dialogType].transform.LookAt(VRMeetingFrontMenuManager.instance.GetCurrentInFrontOfPlayerLookAtPosition(dialogMenuControllers[dialogType].transform));
            }

            dialogMenuControllers[dialogType].SetDialogId(dialogId);
            dialogMenuControllers[dialogType].SetDialogType(dialogType);
            dialogMenuControllers[dialogType].SetTitle(messageBoxTitleLocalizationKey);

            // Without formatting the message gets an empty argument; with it the caller's msgParms
            // are passed on to SetMessage.
            if (!useStringFormatInMsg)
            {
                dialogMenuControllers[dialogType].SetMessage(messageBoxContentLocalizationKey, "");
            } else
            {
                dialogMenuControllers[dialogType].SetMessage(messageBoxContentLocalizationKey, msgParms);
            } 

            // The controller always calls back into this manager, never the caller directly, so
            // the callbacks stored in currentDialogData and the queue-advance logic always run.
            // Confirm-only types clear the cancel handler, because a reused controller could still
            // hold one.
            if (dialogType == DialogType.Confirm || dialogType == DialogType.ConfirmWithCheckBox)
            {
                dialogMenuControllers[dialogType].SetConfirmedCallback(OnDialogConfirmed);
                dialogMenuControllers[dialogType].SetCanceledCallback(null);
            } else
            {
                dialogMenuControllers[dialogType].SetConfirmedCallback(OnDialogConfirmed);
                dialogMenuControllers[dialogType].SetCanceledCallback(OnDialogCanceled);
            }

            // An empty key keeps whatever label the controller already shows. On a reused
            // controller that can be text set by an earlier dialog.
            if (!string.IsNullOrEmpty(messageBoxConfirmButtonLocalizationKey)) {
                dialogMenuControllers[dialogType].SetConfirmButtonText(messageBoxConfirmButtonLocalizationKey);
            }

            if (!string.IsNullOrEmpty(messageBoxCancelButtonLocalizationKey))
            {
                dialogMenuControllers[dialogType].SetCancelButtonText(messageBoxCancelButtonLocalizationKey);
            }


            dialogMenuControllers[dialogType].SetAlwaysMoveInFrontOfPlayer(alwaysMoveInFrontOfPlayer);

            // Dialogs placed in front of the player stay put. The others call AlwaysFollowUser
            // with a target equal to the head position plus the player-front offset at 2.5 units
            // plus confirmMessageMenuPosOffset.
            if (alwaysMoveInFrontOfPlayer) {
                dialogMenuControllers[dialogType].AlwaysFollowUser(false, Vector3.zero);
            }
            else
            {
                Vector3 newHorizontalVersionCheckMenuRelativePos = MenuUtil.GetPlayerFrontRelativePosition(2.5f) + confirmMessageMenuPosOffset;
                Vector3 confirmMessageMenuPlayerPos = CommonComponent.VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
                dialogMenuControllers[dialogType].AlwaysFollowUser(true, confirmMessageMenuPlayerPos + newHorizontalVersionCheckMenuRelativePos);
            }

            dialogMenuControllers[dialogType].Open();

            // The backdrop is shown for every dialog opened here. CloseDialog hides it on every
            // call, whether or not the id is current.
            BackdropUiManager.instance.ShowBackdropUi(BackdropUiManager.BackdropUiId.CommonConfirmMessageMenuController);
        }

        /// <summary>
        /// Closes by id. A queued copy is dropped first, and if the id is current its controller is
        /// closed with PopupNextDialog as the completion callback, which advances the queue.
        /// </summary>
        public void CloseDialog(string dialogId)
        {
            Debug.Log("[VRMeetingDialogManager][CloseDialog] Close dialog: " + dialogId);
            // Only the first queued entry with this id is removed, which is enough because
            // QueueDialog's per-request path refuses duplicates within a priority.
            RemoveQueuedDialog(dialogId);
            BackdropUiManager.instance.HideBackdropUi();

            if (currentDialogData != null && currentDialogData.dialogId == dialogId)
            {
                if (dialogMenuControllers[currentDialogData.dialogType] != null)
                {
                    // currentDialogData is not cleared here. PopupNextDialog clears it when the
                    // close completes, so until then the same-id check in OpenDialog still treats
                    // this dialog as open.
                    dialogMenuControllers[currentDialogData.dialogType].Close(PopupNextDialog);
                }
                return;
            }
        }

        /// <summary>
        /// Builds a standalone dialog outside the queue. The caller's callbacks go straight to the
        /// controller and the manager keeps no reference. The priority argument is not read, and
        /// the returned controller is not opened here, so showing and closing it are left to the
        /// caller.
        /// </summary>
        public CommonConfirmMessageMenuController InstantiateDialog(string dialogId, DialogPriority priority, DialogType dialogType, string messageBoxTitleLocalizationKey, string messageBoxContentLocalizationKey, Action confirmButtonCallback, Action cancelButtonCallback = null)
        {
            GameObject prefab = null;
            switch (dialogType)
            {
                case DialogType.Confirm:
                    prefab = VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmMessageMenuPrefab;
                    break;
                case DialogType.ConfirmCancel:
                    prefab = VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmOrCancelMessageMenuPrefab;
                    break;
                case DialogType.ConfirmWithCheckBox:
                    prefab = VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmMessageMenuWithCheckBoxPrefab;
                    break;
                case DialogType.ConfirmCancelWithCheckBox:
                case DialogType.ConfirmCancelWithCheckBoxOption:
                    prefab = VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmOrCancelMessageMenuWithCheckBoxPrefab;
                    break;
                default:
                    Debug.LogError("[VRMeetingDialogManager][DisplayDialogCoroutine] Invalid dialog type.");
                    return null;
            }

            GameObject dialog = Instantiate(prefab);
            // The CameraRigTracker is disabled on this copy only. Dialogs created by
            // OpenDialogCoroutine leave their tracker untouched.
            dialog.GetComponent<CameraRigTracker>().enabled = false;
            CommonConfirmMessageMenuController dialogController = dialog.GetComponent<CommonConfirmMessageMenuController>();
            dialogController.SetDialogId(dialogId);
            dialogController.SetDialogType(dialogType);
            dialogController.SetTitle(messageBoxTitleLocalizationKey);
            dialogController.SetMessage(messageBoxContentLocalizationKey, "");
            dialogController.SetConfirmedCallback(confirmButtonCallback);
            dialogController.SetCanceledCallback(cancelButtonCallback);
            return dialogController;
        }

        /// <summary>
        /// Empties the queue before closing, and closes without a completion callback, so nothing
        /// is popped afterwards. currentDialogData is cleared immediately rather than after the
        /// close finishes.
        /// </summary>
        public void CloseAllDialog()
        {
            RemoveAllQueuedDialog();
            if (currentDialogData != null)
            {
                if (dialogMenuControllers[currentDialogData.dialogType] != null)
                {
                    dialogMenuControllers[currentDialogData.dialogType].Close();
                }
                CleanCurrentDialogData();
            }
        }

        private void OnDialogConfirmed()
        {
            if (currentDialogData != null)
            {
                // The id is read before the caller's callback runs. If that callback opens a
                // higher-priority dialog, currentDialogData takes the new id and this dialog is
                // re-queued. CloseDialog with the saved id then removes that queued copy instead
                // of closing the new dialog.
                string confirmedDialogId = currentDialogData.dialogId;
                if (currentDialogData.confirmButtonCallback != null)
                {
                    currentDialogData.confirmButtonCallback();
                }
                CloseDialog(confirmedDialogId);
            }
        }

        private void OnDialogCanceled()
        {
            if (currentDialogData != null)
            {
                string canceledDialogId = currentDialogData.dialogId;
                if (currentDialogData.cancelButtonCallback != null)
                {
                    currentDialogData.cancelButtonCallback();
                }
                CloseDialog(canceledDialogId);
            }
        }

        /// <summary>
        /// Runs after the current controller finishes closing. It clears the current dialog, then
        /// opens the front entry of the first non-empty queue, scanning Error, Warning and then
        /// Info, and opens only one dialog.
        /// </summary>
        private void PopupNextDialog()
        {
            // Cleared first so that the following OpenDialog call is neither rejected as a
            // duplicate nor queued behind the dialog that just closed.
            CleanCurrentDialogData();

            for (int i = (int)DialogPriority.Error; i >= (int)DialogPriority.Info; i--) // popup dialog by manual order start from error, warning, info. High priority dialog always on front.
            {
                if (waitForPopupDialogs.ContainsKey((DialogPriority)i) && waitForPopupDialogs[(DialogPriority)i] != null && waitForPopupDialogs[(DialogPriority)i].Count > 0)
                {
                    DialogData nextDialog = waitForPopupDialogs[(DialogPriority)i][0];
                    Debug.Log("[VRMeetingDialogManager][PopupNextDialog] Open next dialog: " + nextDialog.dialogId);
                    waitForPopupDialogs[(DialogPriority)i].RemoveAt(0);
                    // The entry goes back through the full OpenDialog path. A checkbox dialog
                    // whose "don't show again" was saved while it waited therefore replays its
                    // answer instead of opening, and in that case the next queued entry is not
                    // popped in this call.
                    OpenDialog(nextDialog.dialogId, nextDialog.dialogPriority, nextDialog.dialogType, nextDialog.dialogTitleLocalizationKey, nextDialog.dialogContentLocalizationKey, nextDialog.confirmButtonLocalizationKey, nextDialog.cancelButtonLocalizationKey, nextDialog.confirmButtonCallback, nextDialog.cancelButtonCallback, nextDialog.alwaysMoveInFrontOfPlayer, nextDialog.useStringFormatInMsg, nextDialog.msgParms);
                    return;
                }
            }
        }

        private void CleanCurrentDialogData()
        {
            currentDialogData = null;
        }

        /// <summary>
        /// True when a dialog is current whose priority is equal to or above the requested one,
        /// which means the new request must wait.
        /// </summary>
        private bool IsHighPriorityDialogAppeared(DialogPriority myPriority)
        {
            if (currentDialogData != null && currentDialogData.dialogPriority >= myPriority)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Records a request and appends it to its priority's list, creating the list on first use.
        /// A request whose id already waits at the same priority is dropped, so the first caller's
        /// callbacks win.
        /// </summary>
        private void QueueDialog(string dialogId, DialogPriority priority, DialogType dialogType, string messageBoxTitleLocalizationKey, string messageBoxContentLocalizationKey, string messageBoxConfirmButtonLocalizationKey, string messageBoxCancelButtonLocalizationKey, Action confirmButtonCallback, Action cancelButtonCallback = null, bool alwaysMoveInFrontOfPlayer = true, bool useStringFormatInMsg = false, string[] msgParms = null)
        {
            DialogData dialogData = new DialogData();
            dialogData.dialogId = dialogId;
            dialogData.dialogPriority = priority;
            dialogData.dialogType = dialogType;
            dialogData.dialogTitleLocalizationKey = messageBoxTitleLocalizationKey;
            dialogData.dialogContentLocalizationKey = messageBoxContentLocalizationKey;
            dialogData.confirmButtonLocalizationKey = messageBoxConfirmButtonLocalizationKey;
            dialogData.cancelButtonLocalizationKey = messageBoxCancelButtonLocalizationKey;
            dialogData.confirmButtonCallback = confirmButtonCallback;
            dialogData.cancelButtonCallback = cancelButtonCallback;
            dialogData.alwaysMoveInFrontOfPlayer = alwaysMoveInFrontOfPlayer;
            dialogData.useStringFormatInMsg = useStringFormatInMsg;
            dialogData.msgParms = msgParms;

            if (!waitForPopupDialogs.ContainsKey(priority))
            {
                waitForPopupDialogs.Add(priority, new List<DialogData>());
            }
            else
            {
                foreach (DialogData queueDialog in waitForPopupDialogs[priority])
                {
                    if (queueDialog.dialogId == dialogData.dialogId) {
                        return; // the dialog is in the queue already. Don't queue again.
                    }
                }
            }
            waitForPopupDialogs[priority].Add(dialogData);
        }

        /// <summary>
        /// Appends a ready-made snapshot without the duplicate check. This is used for a preempted
        /// current dialog, whose id is not waiting in the queue at that point.
        /// </summary>
        private void QueueDialog(DialogData dialogData)
        {
            if (dialogData != null) {
                if (!waitForPopupDialogs.ContainsKey(dialogData.dialogPriority))
                {
                    waitForPopupDialogs.Add(dialogData.dialogPriority, new List<DialogData>());
                }
                waitForPopupDialogs[dialogData.dialogPriority].Add(dialogData);
            }
        }

        /// <summary>
        /// Searches every priority list and removes only the first entry with a matching id, then
        /// stops.
        /// </summary>
        private void RemoveQueuedDialog(string dialogId)
        {
            if (waitForPopupDialogs != null)
            {
                foreach (KeyValuePair<DialogPriority, List<DialogData>> item in waitForPopupDialogs)
                {
                    if (item.Value != null)
                    {
                        for (int i = 0; i < item.Value.Count; i++)
                        {
                            if (item.Value[i].dialogId == dialogId)
                            {
                                item.Value.RemoveAt(i);
                                return;
                            }
                        }
                    }
                }
            }
        }
        private void RemoveAllQueuedDialog()
        {
            // Replaced by a new empty dictionary rather than cleared, so lists held elsewhere are
            // not emptied.
            waitForPopupDialogs = new Dictionary<DialogPriority, List<DialogData>>();
        }

        /// <summary>
        /// Saves only when the personal data and its dialog settings are loaded; otherwise the
        /// request is dropped without calling onSaveDataCompletedCallback. The flag passed to
        /// PDSSettingsUtils.SaveDialogSettings is the inverse of dontShowAgain.
        /// </summary>
        public void SaveDontShowAgain(string dialogId, bool dontShowAgain, string option, Action<bool> onSaveDataCompletedCallback = null)
        {
            if (VRMeetingDataManager.instance.PersonalSavedData != null && VRMeetingDataManager.instance.PersonalSavedData.CurrentData != null && VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.dialogSettings != null)
            {
                PDSSettingsUtils.SaveDialogSettings(dialogId, !dontShowAgain, option, true, onSaveDataCompletedCallback);
            }
        }

        /// <summary>
        /// Returns the saved flag and option of the first setting whose id matches. With no match,
        /// or when the settings are not loaded, it returns false with an empty option, so the
        /// dialog opens normally.
        /// </summary>
        public bool GetDontShowAgain(string dialogId, out string option)
        {
            option = "";
            if (VRMeetingDataManager.instance.PersonalSavedData != null && VRMeetingDataManager.instance.PersonalSavedData.CurrentData != null && VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.dialogSettings != null)
            {
                foreach (DialogSetting setting in VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.dialogSettings)
                {
                    if (setting.dialogId == dialogId)
                    {
                        Debug.Log("[VRMeetingDialogManager][GetDontShowAgain] Dialog: " + dialogId + ", Don't Show Again: "+ setting.dontShowAgain + ", option: " + setting.option);
                        option = setting.option;
                        return setting.dontShowAgain;
                    }
                }
            } else
            {
                Debug.LogError("[VRMeetingDialogManager][GetDontShowAgain] Dialog setting is null");
            }

            return false;
        }

        /// <summary>
        /// Resets all saved dialog choices through the settings object and then pushes the personal
        /// data to the server, but only when those settings are loaded.
        /// </summary>
        public void ResetDialogSetting()
        {
            if (VRMeetingDataManager.instance.PersonalSavedData != null && VRMeetingDataManager.instance.PersonalSavedData.CurrentData != null && VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.dialogSettings != null)
            {
                VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.ResetDialogSettings();
                VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer(null);
            }
        }

        /// <summary>
        /// Matches the three types whose display depends on a saved "don't show again" choice.
        /// </summary>
        private bool IsCheckBoxDialog(DialogType type) {
            if (type == DialogType.ConfirmWithCheckBox || type == DialogType.ConfirmCancelWithCheckBox || type == DialogType.ConfirmCancelWithCheckBoxOption)
            {
                return true;
            }
            return false;
        }

        // The dialog opened by name (the new lobby's calls): requireUserResponse keeps it in front of the user until
        // it is answered.
        public void OpenDialog(string name, DialogPriority priority, DialogType type, string title, string message, Action okCallback, Action cancelCallback, bool requireUserResponse)
        {
            // requireUserResponse becomes alwaysMoveInFrontOfPlayer, and message formatting is
            // turned off; the call goes through the overload that keeps the prefab's default
            // button labels.
            OpenDialog(name, priority, type, title, message, okCallback, cancelCallback, requireUserResponse, false);
        }
    }
}
