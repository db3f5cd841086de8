/*
 * Serializable snapshot of one transform, with a timestamp that the constructors leave at 0 and
 * that is set separately.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// Position, rotation and scale of a synced transform.
    /// </summary>
    [System.Serializable]
    public class TransformData
    {
        public Vector3 position;
        /// <summary>
        /// Identity rotation and unit scale make a default instance a neutral pose at the origin.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Vector3 scale = Vector3.one;
        public long timestamp;

        public TransformData()
        {
        }

        public TransformData(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            this.position = position;
            this.rotation = rotation;
            this.scale = scale;
        }
    }
}
