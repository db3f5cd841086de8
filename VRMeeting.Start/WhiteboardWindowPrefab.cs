/*
 * Fills the existing whiteboard window template from the prefab manager with its controller, view,
 * board helpers, dialog and status bar, and ties their buttons to handlers. The window controller
 * is the hub: the board helper, view, capture helper and dialog controller are each wired into it
 * as they are made. Its status bar is built through WindowsPrefabs.StatusBar with the plain bar
 * types, so the publish and close buttons are wired to the window controller afterwards.
 */
using UnityEngine;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Whiteboard;
using static VRMeeting.Start.WindowsPrefabs;

namespace VRMeeting.Start
{
    /// <summary>
    /// The whiteboard window template of the content-window system (the stack UI device's window factory instantiates
    /// it when a whiteboard is created or opened): the window controller and view, the board with its line anchor,
    /// pen cursor and snapshot camera, the clear-canvas dialog and the status bar that titles and drags the window.
    /// </summary>
    internal static class WhiteboardWindowPrefab
    {
        internal static void Fill(VRMeetingPrefabManager prefabManager)
        {
            // The template object already exists on the prefab manager. Board, CanvasButtons and
            // ControlBar are made here with Child, while the option and pen buttons are found with
            // transform.Find and so must already be in the template.
            GameObject window = prefabManager.PDSStackUiPrefabsCategory.pdsStackUiCntWinWhiteboardTemplate;
            PDSContentWindowWhiteboardController controller = window.AddComponent<PDSContentWindowWhiteboardController>();

            GameObject board = Child(window, "Board");
            // The cursor is a separate prefab, not parented to the window, and goes to the board
            // helper as its pointPrefab; lines are anchored to the board's own transform.
            GameObject cursor = UnityHost.NewPrefab("WhiteboardCursor");
            cursor.AddComponent<WhiteboardCursorHelper>();
            WhiteboardBoardHelper boardHelper = board.AddComponent<WhiteboardBoardHelper>();
            VRMeetingStart.Wire(boardHelper, "lineAnchorTransform", board.transform);
            VRMeetingStart.Wire(boardHelper, "pointPrefab", cursor);
            VRMeetingStart.Wire(controller, "boardHelper", boardHelper);

            PDSContentWindowWhiteboardView view = window.AddComponent<PDSContentWindowWhiteboardView>();
            VRMeetingStart.Wire(view, "boardObj", board);
            // The board's buttons: clear (asks first) and save as a picture.
            GameObject canvasButtons = Child(window, "CanvasButtons");
            VRMeetingStart.Button(Child(canvasButtons, "clearCanvasBtn"));
            VRMeetingStart.Button(Child(canvasButtons, "saveBtn"));
            VRMeetingStart.WireClicks(canvasButtons.transform, ("clearCanvasBtn", controller.OnOpenClearCanvasDialogClick), ("saveBtn", controller.OnSaveAsScreenshotBtnClick));
            VRMeetingStart.Wire(view, "canvasBtnRoot", canvasButtons);
            VRMeetingStart.Wire(view, "controlBarRoot", Child(window, "ControlBar"));
            // The messages that the board was saved or could not be: hidden until a save ends.
            VRMeetingStart.WireHidden(view, "savedMsg", window);
            VRMeetingStart.WireHidden(view, "saveFailedMsg", window);
            // This window wires its own view as uiView rather than going through
            // WindowsPrefabs.View, so Look is called here directly for the view's focus frame,
            // blocker and loading circle.
            WindowsPrefabs.Look(view);
            // The option button, shown off or on (the pen's menu open), opens or closes the pen's menu.
            VRMeetingStart.Button(window.transform.Find("optionMenuOffBtn").gameObject);
            VRMeetingStart.Button(window.transform.Find("optionMenuOnBtn").gameObject);
            // Both option buttons call the same handler, so which way the menu goes depends on its
            // state at the press.
            VRMeetingStart.WireClicks(window.transform, ("optionMenuOffBtn", controller.OnOptionMenuBtnClick), ("optionMenuOnBtn", controller.OnOptionMenuBtnClick));
            // The scale button doubles the board, or gives an enlarged one back its first size.
            VRMeetingStart.Button(Child(window, "scaleBoardBtn"));
            VRMeetingStart.WireClicks(window.transform, ("scaleBoardBtn", controller.OnScaleBoardBtnClick));
            VRMeetingStart.Wire(controller, "uiView", view);
            // The pen button, shown off or on (the pen on the board; on hidden until the view shows it), below the board:
            // a box on the UI layer the laser pointers hit, whose trigger press turns the pen on the board on or off for
            // the pressing hand.
            window.transform.Find("penToolOnBtn").gameObject.SetActive(false);
            foreach (string button in new[] { "penToolOffBtn", "penToolOnBtn" })
            {
                GameObject pen = window.transform.Find(button).gameObject;
                // Pen box numbers: centred 0.6 below the window's origin and 0.1 high, it spans
                // -0.65 to -0.55. That is just above the status bar's drag handle, which BarPieces
                // centres at -0.7 with a height of 0.05, covering -0.725 to -0.675 while the bar
                // sits at the window's origin.
                pen.transform.localPosition = new Vector3(0f, -0.6f, 0f);
                pen.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.01f);
                // Both pen buttons call OnDrawingPenBtnClick on trigger press down; only the off
                // button is active at first.
                UnityEditor.Events.UnityEventTools.AddPersistentListener(VRMeetingStart.Pointable(pen).press.triggerPressDownEvents, controller.OnDrawingPenBtnClick);
            }

            WhiteboardCaptureHelper captureHelper = board.AddComponent<WhiteboardCaptureHelper>();
            // The snapshot camera is a new Camera on a SnapshotCamera child of the board; it goes
            // into the capture helper, which is then wired into the controller.
            VRMeetingStart.Wire(captureHelper, "snapshotCamera", Child(board, "SnapshotCamera").AddComponent<Camera>());
            VRMeetingStart.Wire(controller, "captureHelper", captureHelper);
            // The clear-canvas dialog, hidden until the clear button opens it.
            GameObject dialog = Child(window, "ClearCanvasDialog");
            // Deactivated before its controller is added, so the dialog starts hidden; dialogRoot
            // is the dialog object itself.
            dialog.SetActive(false);
            PDSContentWindowWhiteboardDialogController dialogController = dialog.AddComponent<PDSContentWindowWhiteboardDialogController>();
            VRMeetingStart.Wire(dialogController, "dialogRoot", dialog);
            // Its confirm and cancel buttons.
            VRMeetingStart.WireClicks(AvatarServices.Buttons(dialog, "confirmBtn", "cancelBtn"), ("confirmBtn", dialogController.OnConfirmBtnClick), ("cancelBtn", dialogController.OnCancelBtnClick));
            VRMeetingStart.Wire(controller, "dialogController", dialogController);

            // The status bar: titles the window and drags it, facing the user.
            WindowsPrefabs.StatusBar<PDSStatusBarBaseController, PDSStatusBarBaseView>(controller);
            // Its publish buttons publish the board (the bar turns to Unpublish once the web service has it); its close
            // button closes the board.
            VRMeetingStart.WireClicks(window.transform.Find("StatusBar"), ("publishBtn", controller.OnPublishBtnClick), ("unPublishBtn", controller.OnUnPublishBtnClick),
                ("closeBtn", controller.OnCloseBoardBtnClick));
        }
    }
}
