/*
 * Builds the host control panel prefab from a new object and appends it to the templates of the
 * stack UI device's panel factory. Fill creates the controller and view, the status bar, a row of
 * room lock buttons, a user row prefab, the user's own row in the host mode and guest mode lists,
 * the room setting part and the host code dialog, wiring each into the controller or view.
 * UserRow, SelfRow and LockButton are the pieces Fill repeats. Button handlers are added with
 * UnityEditor's UnityEventTools as persistent listeners, stored on the events like those set in
 * the inspector.
 */
using System;
using System.Reflection;
using UnityEngine;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.PDS.UI.Panel.HostControl;
using static VRMeeting.Start.WindowsPrefabs;

namespace VRMeeting.Start
{
    /// <summary>
    /// The host control panel of the content-window system (the stack UI device's panel factory instantiates it when
    /// the sync menu's host control button is pressed): the controller and view, the room's lock buttons (room tools,
    /// and mute, teleport, share and seat for everyone), the row prefab of a user with the user's own lock buttons, the
    /// room setting part with the host's setting button, and the host code button and dialog.
    /// </summary>
    internal static class HostControlPanelPrefab
    {
        /// <summary>
        /// Room-wide tool locks, each given a plain lock button in the room row.
        /// </summary>
        private static readonly HostControlCommand[] RoomToolLocks =
        {
            HostControlCommand.LockLaser, HostControlCommand.LockTeamNote, HostControlCommand.LockDrawing,
            HostControlCommand.LockCamera, HostControlCommand.LockEmoji,
        };

        /// <summary>
        /// Used twice: once in the room row as lock-all buttons that apply to everyone, and once in
        /// every user row as that user's own locks.
        /// </summary>
        private static readonly HostControlCommand[] UserLocks =
        {
            HostControlCommand.LockUseMic, HostControlCommand.LockTeleport, HostControlCommand.LockShare, HostControlCommand.LockToSeat,
        };

        internal static void Fill(VRMeetingPrefabManager prefabManager)
        {
            GameObject panel = UnityHost.NewPrefab("PDSPanelHostControl");
            PDSPanelHostControlController controller = panel.AddComponent<PDSPanelHostControlController>();
            PDSPanelHostControlView view = panel.AddComponent<PDSPanelHostControlView>();
            VRMeetingStart.Wire(controller, "hostControlView", view);
            // The same view fills both the panel view field and the generic UI view field.
            VRMeetingStart.Wire(controller, "uiView", view);

            // The status bar: drags the panel, facing the user.
            GameObject bar = Child(panel, "StatusBar");
            PDSStatusBarBaseController barController = bar.AddComponent<PDSStatusBarBaseController>();
            VRMeetingStart.Wire(barController, "parentUiStackObj", controller);
            VRMeetingStart.Wire(barController, "statusBarView", bar.AddComponent<PDSStatusBarBaseView>());
            UnityHost.LeaveUnassigned(barController.StatusBarView, "castToScreenSubMenu");   // a panel casts nothing
            WindowsPrefabs.BarPieces(barController, barController.StatusBarView, controller);
            VRMeetingStart.WireClicks(bar.transform, ("closeBtn", controller.OnCloseBtnPressUp));

            // The room's buttons: lock all, the room tools, and the users' locks for everyone (these show a partial lock).
            GameObject roomButtons = Child(panel, "RoomButtons");
            roomButtons.transform.localPosition = new Vector3(0f, 0.3f, 0f);   // above the users' rows
            LockButton<PDSPanelHostControlLockAllBtn>(roomButtons, HostControlCommand.LockAll);
            foreach (HostControlCommand command in RoomToolLocks)
            {
                LockButton<PDSPanelHostControlLockBtn>(roomButtons, command);
            }
            // The user locks for everyone use the lock-all button type, the same type as the lock
            // all button.
            foreach (HostControlCommand command in UserLocks)
            {
                LockButton<PDSPanelHostControlLockAllBtn>(roomButtons, command);
            }
            VRMeetingStart.Wire(view, "roomBtnRoot", roomButtons);

            // One row prefab serves as both the host item and the participant item.
            GameObject userRow = UnityHost.NewPrefab("PDSHostControlHostItem");
            UserRow(userRow);
            VRMeetingStart.Wire(view, "hostItemPrefab", userRow);
            VRMeetingStart.Wire(view, "participantItemPrefab", userRow);

            // The user's own row, in the host list of the host mode and in the participant list of the guest mode (the
            // view shows one mode's lists and takes that mode's row as the user's).
            PDSHostControlHostItem hostModeSelf = SelfRow(view, panel, "hostModeHostListRoot", "hostModeSelfHostItem");
            SelfRow(view, panel, "guestModeParticipantListRoot", "guestModeSelfHostItem");
            // Only the host mode row is wired as selfHostItem here; the guest mode row is wired
            // only under its own field.
            VRMeetingStart.Wire(view, "selfHostItem", hostModeSelf);

            // The room setting view closes its own object, so the host's button that opens it sits beside it.
            GameObject roomSetting = Child(panel, "roomSettingController");
            PDSPanelRoomSettingController roomSettingController = roomSetting.AddComponent<PDSPanelRoomSettingController>();
            PDSPanelRoomSettingView roomSettingView = Child(roomSetting, "roomSettingView").AddComponent<PDSPanelRoomSettingView>();
            // The setting button is made on the setting part's root, beside the view, and wired
            // into the view.
            VRMeetingStart.Wire(roomSettingView, "settingBtn", VRMeetingStart.Button(Child(roomSetting, "settingBtn")));
            VRMeetingStart.Wire(roomSettingController, "roomSettingView", roomSettingView);
            VRMeetingStart.Wire(controller, "roomSettingController", roomSettingController);

            // The host code dialog's waiting overlay shows only while a typed code is checked.
            GameObject hostCodeDialog = Child(panel, "hostCodeDialogController");
            PDSPanelHostCodeDialogController hostCodeDialogController = hostCodeDialog.AddComponent<PDSPanelHostCodeDialogController>();
            PDSPanelHostCodeDialogView hostCodeDialogView = Child(hostCodeDialog, "dialogView").AddComponent<PDSPanelHostCodeDialogView>();
            VRMeetingStart.WireHidden(hostCodeDialogView, "overlayGo", hostCodeDialogView.gameObject);
            VRMeetingStart.Wire(hostCodeDialogController, "dialogView", hostCodeDialogView);
            VRMeetingStart.Wire(controller, "hostCodeDialogController", hostCodeDialogController);
            // An enterprise guest's host code button opens the dialog; its buttons check the typed code, cancel, and confirm becoming a host.
            VRMeeting.Menu.InteractionMenu.InteractButton hostCodeBtn = VRMeetingStart.Button(Child(panel, "hostCodeDialogBtn"));
            VRMeetingStart.Wire(view, "hostCodeDialogBtn", hostCodeBtn);
            // The persistent listener calls the dialog controller whenever the host code button's
            // pressed event fires.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(hostCodeBtn.OnPressedEvent, hostCodeDialogController.OnOpenHostCodeDialogBtnClick);
            // Transform.Find returns null when no child has that name, so both dialog objects must
            // already exist under the dialog view, or the .gameObject access throws.
            Transform inputDialog = AvatarServices.Buttons(hostCodeDialogView.transform.Find("inputCodeDialogGo").gameObject, "confirmHostCodeBtn", "cancelHostCodeBtn");
            Transform confirmDialog = AvatarServices.Buttons(hostCodeDialogView.transform.Find("confirmHostDialogGo").gameObject, "confirmBtn");
            VRMeetingStart.WireClicks(inputDialog, ("confirmHostCodeBtn", hostCodeDialogController.OnConfirmHostCodeBtnClick), ("cancelHostCodeBtn", hostCodeDialogController.OnCancelHostCodeBtnClick));
            VRMeetingStart.WireClicks(confirmDialog, ("confirmBtn", hostCodeDialogController.OnConfirmBtnClick));
            // The code field (its press part) opens the keyboard again once it was closed.
            VRMeetingStart.Button(hostCodeDialogView.transform.Find("hostCodeInputField").gameObject);
            // The input field's press is wired through the dialog view's transform, where the
            // field is found by name.
            VRMeetingStart.WireClicks(hostCodeDialogView.transform, ("hostCodeInputField", hostCodeDialogController.OnInputClick));

            // The panel factory's templates get the host control panel.
            AddPanelTemplate(prefabManager, panel);
        }

        /// <summary>A user's row: the user's lock buttons, the user's icon (its press assigns or removes a co-host) and the row's script.</summary>
        private static PDSHostControlHostItem UserRow(GameObject row)
        {
            foreach (HostControlCommand command in UserLocks)
            {
                LockButton<PDSPanelHostControlLockBtn>(row, command);
            }
            PDSHostControlHostItem item = row.AddComponent<PDSHostControlHostItem>();
            VRMeeting.Menu.InteractionMenu.InteractButton icon = VRMeetingStart.Button(Child(row, "userBtn"));
            VRMeetingStart.Wire(item, "userBtn", icon);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(icon.OnPressedEvent, item.OnUserIconClick);
            return item;
        }

        /// <summary>The user's own row in a list of the panel (a list the view shows or hides with its mode).</summary>
        private static PDSHostControlHostItem SelfRow(PDSPanelHostControlView view, GameObject panel, string listRoot, string rowField)
        {
            GameObject list = Child(panel, listRoot);
            VRMeetingStart.Wire(view, listRoot, list);
            // Builds a full user row, lock buttons included, on a child of the list and returns
            // its row script.
            PDSHostControlHostItem row = UserRow(Child(list, rowField));
            VRMeetingStart.Wire(view, rowField, row);
            return row;
        }

        /// <summary>Adds a panel to the templates of the stack UI device's panel factory.</summary>
        internal static void AddPanelTemplate(VRMeetingPrefabManager prefabManager, GameObject panel)
        {
            // The stack UI device prefab must carry a PDSUiObjPanelFactory; its template array is
            // a private field, reached by name through reflection.
            PDSUiObjPanelFactory factory = prefabManager.DevicePrefabsCategory.pdsStackUiDevicePrefab.GetComponent<PDSUiObjPanelFactory>();
            // GetField returns null if panelTemplates is renamed or moved, and the GetValue call
            // then throws.
            FieldInfo templates = typeof(PDSUiObjPanelFactory).GetField("panelTemplates", BindingFlags.Instance | BindingFlags.NonPublic);
            GameObject[] panels = (GameObject[])templates.GetValue(factory);
            // Array.Resize builds a new array one longer and copies the old entries in, so the
            // result must be set back on the factory. Example: three templates become four, with
            // the panel at index 3.
            Array.Resize(ref panels, panels.Length + 1);
            panels[panels.Length - 1] = panel;
            templates.SetValue(factory, panels);
        }

        /// <summary>
        /// T is the plain or the lock-all button type; both are added the same way, named after the
        /// command and wired with it.
        /// </summary>
        private static void LockButton<T>(GameObject parent, HostControlCommand command) where T : PDSPanelHostControlLockBtn
        {
            // The child is named after the command, for example LockLaser.
            T button = Child(parent, command.ToString()).AddComponent<T>();
            VRMeetingStart.Wire(button, "triggerCommand", command);
            // The button's collider (off while the button is disabled): a box on the UI layer the laser pointers hit, one
            // place per command along its row, whose hover shows the button hovered and whose trigger press presses the
            // button for the pressing hand.
            button.transform.localPosition = new Vector3(0.1f * (int)command, 0f, 0f);
            BoxCollider box = button.gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3(0.08f, 0.08f, 0.01f);
            VRMeetingStart.Wire(button, "btnCollider", box);
            (CommonComponent.HoverInteractable hover, CommonComponent.PressInteractable press) = VRMeetingStart.Pointable(button.gameObject);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(hover.everySingleHandHoverEnterEvents, button.OnEverySingleHandHoverEnter);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(hover.everySingleHandHoverExitEvents, button.OnEverySingleHandHoverExit);
            // Only a trigger press down is hooked; no release event is wired.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(press.triggerPressDownEvents, button.OnPressDown);
        }
    }
}
