namespace VRMeeting.Table.TableRequestCallbackDef
{
    /// <summary>
    /// Callback shapes of the meetingtable web service requests.
    /// </summary>
    public delegate void GetTablesDataCallback(string tablesJson);

    public delegate void TableShareCallback(string result);

    public delegate void TableCloseCallback(string result);

    public delegate void EnterSeatCallback(string result);

    public delegate void LeaveSeatCallback(string result);
}
