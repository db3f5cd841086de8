/*
 * Read-only payload for a failed share request, carrying a single TableSharingControlCode from
 * TableRequestCallbackDef.
 */
using UnityEngine;
using VRMeeting.Table;

namespace VRMeeting.Events.TableEvents
{
    public class RequestShareTableFailEvent
    {
        public readonly TableRequestCallbackDef.TableSharingControlCode controlCode;

        public RequestShareTableFailEvent(TableRequestCallbackDef.TableSharingControlCode controlCode)
        {
            this.controlCode = controlCode;
        }
    }
}
