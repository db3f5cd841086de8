/*
 * Event carrying the loaded meetings; the field is read-only, yet listeners share the list itself
 * and can still change it.
 */
using System.Collections.Generic;
using VRMeeting.NoneVR;

namespace VRMeeting.Events.Agenda
{
    /// <summary>
    /// The meeting list was loaded: the meetings of the shown week.
    /// </summary>
    public class AgendaRoomListUpdateEvent
    {
        public readonly List<AgendaRoomInfo> roomInfos;

        public AgendaRoomListUpdateEvent(List<AgendaRoomInfo> roomInfos)
        {
            this.roomInfos = roomInfos;
        }
    }
}
