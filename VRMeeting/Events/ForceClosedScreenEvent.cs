/*
 * Field-less event; listeners react purely to receiving this type.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Events
{
    public class ForceClosedScreenEvent
    {
        public ForceClosedScreenEvent()
        {

        }
    }
}
