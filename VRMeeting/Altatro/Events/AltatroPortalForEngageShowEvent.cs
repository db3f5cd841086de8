/*
 * Immutable event payload holding a flag plus the portal's world position, Euler rotation and
 * scale for the Engage rooms. All values are fixed in the constructor and read-only afterwards.
 */
using UnityEngine;

namespace VRMeeting.Altatro.Events
{
    /// <summary>
    /// Shows the Altatro portal of the Engage rooms (where, turned and sized how) or closes it.
    /// </summary>
    public class AltatroPortalForEngageShowEvent
    {
        public readonly bool isHidden;
        public readonly Vector3 position;
        public readonly Vector3 rotate;
        public readonly Vector3 scale;

        public AltatroPortalForEngageShowEvent(bool isHidden, Vector3 inPosition, Vector3 inRotate, Vector3 inScale)
        {
            this.isHidden = isHidden;
            position = inPosition;
            rotate = inRotate;
            scale = inScale;
        }
    }
}
