/*
 * Bundles the right controller's offset and base pose into one value type, each pose being a
 * position vector and a rotation quaternion.
 */
using UnityEngine;

namespace LanneVo
{
    public struct AnchorValues
    {
        /// position/rotation offset of right controller
        public Vector3 rightControllerPositionOffset;
        public Quaternion rightControllerRotationOffset;

        /// position/rotation of base of avatar, i.e. right controller
        public Vector3 rightControllerPositionBase;
        public Quaternion rightControllerRotationBase;
    }
}
