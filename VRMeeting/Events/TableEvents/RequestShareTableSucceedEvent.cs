/*
 * Fieldless message; success needs no data, while failure carries a control code.
 */
using UnityEngine;
using VRMeeting.Table;

namespace VRMeeting.Events.TableEvents
{
    public class RequestShareTableSucceedEvent
    {
        public RequestShareTableSucceedEvent()
        {
        }
    }
}
