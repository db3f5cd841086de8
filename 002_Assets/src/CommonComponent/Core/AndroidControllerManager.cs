using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// A hand on an Android phone (non-VR): no tracked controller, the touch screen stands in for it.
    /// </summary>
    public class AndroidControllerManager : IControllerManager
    {
        #region override function
        public override bool IsReady()
        {
            return true;
        }

        public override bool IsControllerMoving()
        {
            return true;
        }

        public override ControllerTrackingType TrackingType()
        {
            return ControllerTrackingType.Tracking6Dof;
        }

        protected override void UpdateControllerData(GameObject controllerObj)
        {
        }

        protected override void UpdateControllerIndex()
        {
        }

        public override void HapticPulse(float secs)
        {
        }

        public override void HapticPulse(float secs, float amplitude)
        {
        }

        protected override bool SetControllerModelVisible(bool visible)
        {
            return true;
        }
        #endregion
    }
}
