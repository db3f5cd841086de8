/*
 * Holds the GameObject that emitted the request to open the big screen index preview.
 */
using UnityEngine;

namespace VRMeeting.Events.PDSBigScreen
{
    public class OpenBigScreenIndexPreviewEvent
    {
        public readonly GameObject emitObject;

        public OpenBigScreenIndexPreviewEvent(GameObject emitObject)
        {
            this.emitObject = emitObject;
        }
    }
}
