using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Table;
using VRMeeting.Teleport;

namespace VRMeeting.Start
{
    /// <summary>
    /// The table device prefab (VRMeetingOnlineRoomState instantiates it for a room) with the table it spawns: a round
    /// table with its seats in a circle, each facing the middle and a teleport target. The table menu (shape, size,
    /// preview, share, close) is kept under the device, closed: nothing in the project's code opens it.
    /// </summary>
    internal static class TablePrefabs
    {
        private const int SeatCount = 8;
        private const float SeatRadius = 1.5f;

        public static void Fill(VRMeetingPrefabManager.DevicePrefabs devicePrefabs)
        {
            GameObject table = UnityHost.NewPrefab("MeetingTable");
            TableSeat[] seats = new TableSeat[SeatCount];
            for (int i = 0; i < SeatCount; ++i)
            {
                GameObject seat = new GameObject("Seat" + (i + 1));
                seat.transform.SetParent(table.transform, false);
                float angle = i * 2f * Mathf.PI / SeatCount;
                seat.transform.localPosition = new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle)) * SeatRadius;
                seat.transform.LookAt(table.transform.position);
                seats[i] = seat.AddComponent<TableSeat>();
                // A teleport area as the room's: the arc ends on it and lands the user on the seat.
                seat.layer = LayerMask.NameToLayer("Teleport");
                BoxCollider area = seat.AddComponent<BoxCollider>();
                area.isTrigger = true;
                area.center = new Vector3(0f, 0.25f, 0f);
                area.size = new Vector3(0.6f, 0.5f, 0.6f);
                seats[i].CurrentTeleportingTag = TeleportingTag.Valid;
                VRMeetingStart.Wire(seats[i], "teleportTargetPoint", seat.transform);
                // The seat lights up only while the teleport arc aims at it.
                seat.transform.Find("hoverHighlight").gameObject.SetActive(false);
            }
            VRMeetingStart.Wire(table.AddComponent<MeetingTable>(), "seats", seats);

            GameObject device = devicePrefabs.tableDevice;
            VRMeetingStart.Wire(device.AddComponent<TableDevice>(), "tablePrefab", table);

            GameObject menu = new GameObject("PrototypeTableMenu");
            menu.SetActive(false);
            menu.transform.SetParent(device.transform, false);
            GameObject view = new GameObject("PrototypeTableMenuView");
            view.transform.SetParent(menu.transform, false);
            view.AddComponent<PrototypeTableMenuView>();
            menu.AddComponent<TableFunctions>();
            PrototypeTableMenuController controller = menu.AddComponent<PrototypeTableMenuController>();
            // The menu's size buttons and its preview, share and close buttons.
            VRMeetingStart.WireClicks(view.transform, ("smallBtn", controller.OnSmallButtonClicked), ("mediumBtn", controller.OnMediumButtonClicked),
                ("largeBtn", controller.OnLargeButtonClicked), ("auditoriumBtn", controller.OnAuditoriumButtonClicked), ("previewTableBtn", controller.OnPreviewTableButtonClicked),
                ("shareTableBtn", controller.OnShareTableButtonClicked), ("closeTableBtn", controller.OnCloseTableButtonClicked));
        }
    }
}
