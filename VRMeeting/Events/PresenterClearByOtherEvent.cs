/*
 * Carries no data; its type alone tells listeners what happened.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Events
{
    public class PresenterClearByOtherEvent
    {
        public PresenterClearByOtherEvent()
        {

        }
    }
}
