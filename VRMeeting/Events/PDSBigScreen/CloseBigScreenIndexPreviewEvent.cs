/*
 * Holds the GameObject that emitted the request to close the big screen index preview.
 */
using UnityEngine;

namespace VRMeeting.Events.PDSBigScreen
{
    public class CloseBigScreenIndexPreviewEvent
    {
        public readonly GameObject emitObject;

        public CloseBigScreenIndexPreviewEvent(GameObject emitObject)
        {
            this.emitObject = emitObject;
        }
    }
}
