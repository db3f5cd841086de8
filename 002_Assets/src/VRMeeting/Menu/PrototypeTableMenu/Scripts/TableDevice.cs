using UnityEngine;

namespace VRMeeting.Table
{
    /// <summary>
    /// The room's meeting table: the table spawned in the room (if any), its data and whether it is shared with the others.
    /// </summary>
    public class TableDevice : MonoBehaviour
    {
        private static MeetingTable currentTable;
        private static TableData currentTableData = new TableData();

        public static MeetingTable CurrentTable
        {
            get { return currentTable; }
        }

        public static TableData CurrentTableData
        {
            get { return currentTableData; }
        }

        public static bool IsTableExisting
        {
            get { return currentTable != null; }
        }

        public static bool IsTableSharing
        {
            get { return currentTable != null && currentTableData.isSharing; }
        }
    }
}
