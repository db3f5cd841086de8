/*
 * Carries one readonly DateTime set by the constructor; the event passes it on as given, without
 * moving it to a week's first day.
 */
using System;

namespace VRMeeting.NewLobby.Events.UI
{
    /// <summary>
    /// The meeting list is to show the week starting at the given date.
    /// </summary>
    public class NewLobbySelectDateEvent
    {
        public readonly DateTime dateTime;

        public NewLobbySelectDateEvent(DateTime dateTime)
        {
            this.dateTime = dateTime;
        }
    }
}
