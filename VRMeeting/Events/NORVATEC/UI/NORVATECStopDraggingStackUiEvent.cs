/*
 * Signals that dragging stopped on a stack UI object, carrying the object that was dropped.
 */
using VRMeeting.NORVATEC.UI.Panel;

namespace VRMeeting.Events.NORVATEC.UI
{
    public class NORVATECStopDraggingStackUiEvent
    {
        public readonly NORVATECUiStackObj uiObj;

        public NORVATECStopDraggingStackUiEvent(NORVATECUiStackObj inUiObj)
        {
            uiObj = inUiObj;
        }
    }
}
