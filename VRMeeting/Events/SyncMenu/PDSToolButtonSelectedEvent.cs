/*
 * Fieldless message; unlike the panel button event, it identifies no selected button.
 */
using UnityEngine;

namespace VRMeeting.Events.SyncMenu
{
    public class PDSToolButtonSelectedEvent
    {
        public PDSToolButtonSelectedEvent() { }
    }
}
