/*
 * Carries one ViewerModeUiOrientation value; the Unknown initializer is replaced by the
 * constructor, and the field stays writable afterwards.
 */
using UnityEngine;

namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeUiOrientationChangeEvent
    {
        public ViewerModeUiOrientation uiOrientation = ViewerModeUiOrientation.Unknown;

        public ViewerModeUiOrientationChangeEvent(ViewerModeUiOrientation uiOrientation)
        {
            this.uiOrientation = uiOrientation;
        }
    }
}
