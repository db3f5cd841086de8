/*
 * Builds the whiteboard panel from a new panel prefab and adds it to the panel factory's
 * templates. It makes one slot per board number, each with create, open and delete buttons whose
 * clicks pass that number to the panel controller.
 */
using UnityEngine;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Whiteboard;
using static VRMeeting.Start.WindowsPrefabs;

namespace VRMeeting.Start
{
    /// <summary>
    /// The whiteboard panel of the content-window system (the stack UI device's panel factory instantiates it when the
    /// sync menu's whiteboard button is pressed): the panel with its status bar, and a slot per board number (1 to the
    /// whiteboard device's maximum) with its create, open and delete buttons.
    /// </summary>
    internal static class WhiteboardPanelPrefab
    {
        internal static void Fill(VRMeetingPrefabManager prefabManager)
        {
            PDSPanelWhiteboardController controller = Panel<PDSPanelWhiteboardController>("PDSPanelWhiteboard", c => c.OnCloseBtnPressUp);
            GameObject panel = controller.gameObject;

            // The slot count follows WhiteboardDevice.MaxWhiteboardNumber, and board numbers are
            // one-based: with a maximum of 3, the slots are Slot1 to Slot3, and a press on Slot2's
            // openBtn calls OnOpenBtnClick(2).
            GameObject[] slots = new GameObject[WhiteboardDevice.MaxWhiteboardNumber];
            for (int i = 0; i < slots.Length; i++)
            {
                int boardIdx = i + 1;
                slots[i] = Child(panel, "Slot" + boardIdx);
                foreach (string button in new[] { "createBtn", "openBtn", "deleteBtn" })
                {
                    // The buttons are made before the WireClick calls below, which find them by
                    // name under the slot.
                    VRMeetingStart.Button(Child(slots[i], button));
                }
                VRMeetingStart.WireClick<int>(slots[i], "createBtn", controller.OnCreateBtnClick, boardIdx);
                VRMeetingStart.WireClick<int>(slots[i], "openBtn", controller.OnOpenBtnClick, boardIdx);
                VRMeetingStart.WireClick<int>(slots[i], "deleteBtn", controller.OnDeleteBtnClick, boardIdx);
            }
            VRMeetingStart.Wire(controller, "slots", slots);

            // The panel factory's templates get the whiteboard panel.
            HostControlPanelPrefab.AddPanelTemplate(prefabManager, panel);
        }
    }
}
