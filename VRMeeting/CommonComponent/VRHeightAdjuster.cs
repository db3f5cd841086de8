/*
 * Raises or lowers the object it sits on by setting its local height to a given offset, and
 * remembers that offset.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// The camera rig's height adjuster: the object holding the head and controllers, raised or lowered by an offset
    /// (the calibrated height, the always-sit mode).
    /// </summary>
    public class VRHeightAdjuster : MonoBehaviour
    {
        public float HMDOffset { get; private set; }

        public void SetHMDOffset(float offset)
        {
            HMDOffset = offset;
            Vector3 position = transform.localPosition;
            // Only y changes; the local x and z stay as they were.
            position.y = offset;
            transform.localPosition = position;
        }
    }
}
