/*
 * A data holder with public fields only and no logic; whoever builds the agenda fills every field.
 * It keeps the start time as a number next to the date string, the day the meeting falls on
 * (offset, description, title key and date), and the meeting's status.
 */
using System;

namespace VRMeeting.NoneVR
{
    /// <summary>
    /// A meeting of the lobby agenda as shown in the list (day, time text, codes, status).
    /// </summary>
    public class AgendaRoomInfo
    {
        public string roomId;
        public string title;
        public string date;
        public long startTime;
        public string hostCode;
        public string guestCode;
        public string token;
        public string customScene;
        public int dayOffset;
        public string dayDescription;
        public string dayTitleStringKey;
        public DateTime dayTitleDateTime;
        public bool isRecurrent;
        public bool isHost;
        public AgendaRoomStatus agendaRoomStatus;
    }
}
