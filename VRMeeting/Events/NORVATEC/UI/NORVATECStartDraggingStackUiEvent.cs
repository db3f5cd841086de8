/*
 * Signals that dragging began on a stack UI object, carrying the parent stack object being
 * dragged.
 */
using VRMeeting.NORVATEC.UI.Panel;

namespace VRMeeting.Events.NORVATEC.UI
{
    public class NORVATECStartDraggingStackUiEvent
    {
        public readonly NORVATECUiStackObj parentUiObj;

        public NORVATECStartDraggingStackUiEvent(NORVATECUiStackObj inParentUiObj)
        {
            parentUiObj = inParentUiObj;
        }
    }
}
