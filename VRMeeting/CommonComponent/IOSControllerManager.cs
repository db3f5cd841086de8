/*
 * Fills in the iOS controller with fixed answers: always ready, always moving and tracked in 6DoF.
 * Haptics, data updates and model visibility are no-ops.
 */
using UnityEngine;

namespace CommonComponent
{
    public class IOSControllerManager : IControllerManager
    {
        private Hand? hand = null;

        /// <summary>
        /// The hand is decided once from this object's name. Only the exact right-manager name
        /// gives RIGHT and any other name gives LEFT. The result is cached in hand, so renaming the
        /// object later has no effect.
        /// </summary>
        private Hand ControllerHand
        {
            get
            {
                if (hand == null)
                {
                    hand = name == VRSystem.RightControllerManagerObjectName ? Hand.RIGHT : Hand.LEFT;
                }
                return hand.Value;
            }
        }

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

        /// <summary>
        /// Reports success without changing any model's visibility.
        /// </summary>
        protected override bool SetControllerModelVisible(bool visible)
        {
            return true;
        }
        #endregion
    }
}
