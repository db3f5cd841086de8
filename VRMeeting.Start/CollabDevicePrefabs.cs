/*
 * Adds the device components to the host control, 3D drawing and whiteboard device prefabs, builds
 * an option menu prefab for each drawing device and wires each device's helpers. It also gives the
 * text and image note prefabs their controllers and button handlers. Both methods only change the
 * prefab objects they are given, so they must run before those prefabs are instantiated. Each must
 * run once, since every AddComponent call adds another component.
 */
using Draw3D;
using VRMeeting.Note;
using VRMeeting.Whiteboard;
using UnityEngine;

namespace VRMeeting.Start
{
    /// <summary>
    /// The collaboration tools' device prefabs of the in-meeting prefab set, as the project's prefabs carry them:
    /// VRMeetingOnlineRoomState instantiates each when the room is entered.
    /// </summary>
    internal static class CollabDevicePrefabs
    {
        public static void Build(VRMeetingPrefabManager.DevicePrefabs devices)
        {
            devices.hostControlDevicePrefab.AddComponent<HostControl.HostControlDevice>();

            GameObject draw3D = devices.draw3DDevicePrefab;
            PDSDraw3DDevice draw3DDevice = draw3D.AddComponent<PDSDraw3DDevice>();
            VRMeetingStart.Wire(draw3DDevice, "linesHelper", draw3D.AddComponent<PDSDrawLinesHelper>());
            VRMeetingStart.Wire(draw3DDevice, "deviceHelper", draw3D.AddComponent<PDSDraw3DDeviceHelper>());
            // The option menu is a separate new prefab object, handed to the device as its
            // optionMenuPrefab rather than placed under it.
            GameObject draw3DOptionMenu = UnityHost.NewPrefab("PDSDrawingOptionMenu");
            draw3DOptionMenu.AddComponent<PDSDrawingOptionMenuController>();
            VRMeetingStart.Wire(draw3DDevice, "optionMenuPrefab", draw3DOptionMenu);

            GameObject whiteboard = devices.whiteboardDevicePrefab;
            WhiteboardDevice whiteboardDevice = whiteboard.AddComponent<WhiteboardDevice>();
            VRMeetingStart.Wire(whiteboardDevice, "linesHelper", whiteboard.AddComponent<WhiteboardDrawLinesHelper>());
            // The whiteboard reuses the 3D drawing device's helper type but has its own line
            // helper.
            VRMeetingStart.Wire(whiteboardDevice, "deviceHelper", whiteboard.AddComponent<PDSDraw3DDeviceHelper>());
            GameObject whiteboardOptionMenu = UnityHost.NewPrefab("PDSWhiteboardOptionMenu");
            PDSWhiteboardOptionMenuController whiteboardOptions = whiteboardOptionMenu.AddComponent<PDSWhiteboardOptionMenuController>();
            VRMeetingStart.WireClicks(AvatarServices.Buttons(whiteboardOptionMenu, "eraserBtn"), ("eraserBtn", whiteboardOptions.OnEraserBtnClick));
            // Its colour buttons (three colours of our choosing) pick the pen's colour.
            AvatarServices.Buttons(whiteboardOptionMenu, "blackBtn", "redBtn", "blueBtn");
            VRMeetingStart.WireClick(whiteboardOptionMenu, "blackBtn", whiteboardOptions.OnColorSelected, Color.black);
            VRMeetingStart.WireClick(whiteboardOptionMenu, "redBtn", whiteboardOptions.OnColorSelected, Color.red);
            VRMeetingStart.WireClick(whiteboardOptionMenu, "blueBtn", whiteboardOptions.OnColorSelected, Color.blue);
            VRMeetingStart.Wire(whiteboardDevice, "optionMenuPrefab", whiteboardOptionMenu);
            // The pen button menu controller sits on the whiteboard prefab itself.
            VRMeetingStart.Wire(whiteboardDevice, "whiteboardPenToolButtonMenuController", whiteboard.AddComponent<PDSWhiteboardPenButtonMenuController>());
        }

        /// <summary>The notes the note device opens: the text note (dictation) and the image note (a snapshot).</summary>
        public static void BuildNotes(VRMeetingPrefabManager.NotePrefabs notes)
        {
            SpeechToTextNoteController textNote = notes.textNotePrefab.AddComponent<SpeechToTextNoteController>();
            // Its record button starts the dictation; its save button keeps what was dictated.
            VRMeetingStart.WireClicks(AvatarServices.Buttons(notes.textNotePrefab, "recordBtn", "saveBtn"), ("recordBtn", textNote.StartRecognizing), ("saveBtn", textNote.OnSaveBtnClick));
            // Both note prefabs get their buttons from AvatarServices.Buttons before their clicks
            // are wired.
            ScreenCaptureNoteController imageNote = notes.imgaeNotePrefab.AddComponent<ScreenCaptureNoteController>();
            // Its save button keeps the photo as a note.
            VRMeetingStart.WireClicks(AvatarServices.Buttons(notes.imgaeNotePrefab, "saveBtn"), ("saveBtn", imageNote.OnSaveBtnClick));
        }
    }
}
