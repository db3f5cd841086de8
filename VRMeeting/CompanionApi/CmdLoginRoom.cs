/*
 * Plain holder of a room join request's id, host and guest codes, search key and recurrence flag.
 */
namespace CompanionApi
{
    /// <summary>
    /// The room a launch argument or deep link asks to join.
    /// </summary>
    public class CmdLoginRoom
    {
        public string RoomId;
        public string HostCode;
        public string GuestCode;
        public string SearchKey;
        public bool IsRecurrent;
    }
}
