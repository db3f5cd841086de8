/*
 * Immutable payload read by AltatroPortalDevice, which always closes the current portal first.
 * When isHidden is true, it then instantiates a new portal at position, with rotate applied as
 * Euler angles and scale as localScale, and stores podPositioner on it as ParentPodPositioner. A
 * false isHidden therefore only closes the portal.
 */
using UnityEngine;
using VRMeeting.Altatro.UI;

namespace VRMeeting.Altatro.Events
{
    /// <summary>
    /// Shows the Altatro portal (where, turned and sized how, opened from which pod spot) or closes it.
    /// </summary>
    public class AltatroPortalShowEvent
    {
        public readonly bool isHidden;
        public readonly Vector3 position;
        public readonly Vector3 rotate;
        public readonly Vector3 scale;
        public readonly AltatroPodPositioner podPositioner;
        public readonly int orientationType;

        public AltatroPortalShowEvent(bool isHidden, Vector3 inPosition, Vector3 inRotate, Vector3 inScale, AltatroPodPositioner inAltatroPodPositioner, int inOrientationType)
        {
            this.isHidden = isHidden;
            position = inPosition;
            rotate = inRotate;
            scale = inScale;
            podPositioner = inAltatroPodPositioner;
            orientationType = inOrientationType;
        }
    }
}
