/*
 * Delegate types that table web requests report through. Fetching tables returns the table data
 * array with an OK or Failed code, while share, close, enter-seat and leave-seat each return a
 * single result string.
 */
namespace VRMeeting.Table
{
    /// <summary>
    /// Callback shapes of the meetingtable web service requests.
    /// </summary>
    public static class TableRequestCallbackDef
    {
        // How a table request ended
        public enum TableSharingControlCode
        {
            OK,
            Failed,
        }

        public delegate void GetTablesDataCallback(TableData[] tablesData, TableSharingControlCode code);

        public delegate void TableShareCallback(string result);

        public delegate void TableCloseCallback(string result);

        public delegate void EnterSeatCallback(string result);

        public delegate void LeaveSeatCallback(string result);
    }
}
