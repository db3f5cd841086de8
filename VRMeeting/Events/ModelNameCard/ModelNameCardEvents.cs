/*
 * Two messages that each keep a name card GameObject given at construction, one for the card
 * opening and one for it closing.
 */
using UnityEngine;

namespace VRMeeting.Events.ModelNameCard
{
    public class ModelNameCardClosedEvent
    {
        private GameObject nameCardObject;

        public ModelNameCardClosedEvent(GameObject nameCardObject)
        {
            this.nameCardObject = nameCardObject;
        }
    }

    public class ModelNameCardOpenedEvent
    {
        private GameObject nameCardObject;

        public ModelNameCardOpenedEvent(GameObject nameCardObject)
        {
            this.nameCardObject = nameCardObject;
        }
    }
}
