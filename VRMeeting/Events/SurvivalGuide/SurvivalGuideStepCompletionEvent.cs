/*
 * Fieldless message whose type alone signals completion of a survival guide step.
 */
using UnityEngine;

namespace VRMeeting.Events.SurvivalGuide
{
    public class SurvivalGuideStepCompletionEvent
    {
        public SurvivalGuideStepCompletionEvent() { }
    }
}
