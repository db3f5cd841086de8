/*
 * Fieldless MonoBehaviour subclass; its type alone signals the survival guide panel appearing.
 */
using UnityEngine;

namespace VRMeeting.Events.SurvivalGuide
{
    public class SurvivalGuidePanelAppearEvent : MonoBehaviour
    {
        public SurvivalGuidePanelAppearEvent() { }
    }
}
