namespace VRMeeting.Table
{
    /// <summary>
    /// Callback shapes of the meetingtable web service requests.
    /// </summary>
    public static class TableRequestCallbackDef
    {
        public delegate void GetTablesDataCallback(string tablesJson);

        public delegate void TableShareCallback(string result);

        public delegate void TableCloseCallback(string result);

        public delegate void EnterSeatCallback(string result);

        public delegate void LeaveSeatCallback(string result);
    }
}
