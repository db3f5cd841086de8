/*
 * Carries no data; its type alone is the signal to listeners.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Events
{
    public class ForceClosedExtraScreenEvent
    {
        public ForceClosedExtraScreenEvent()
        {
        }
    }
}
