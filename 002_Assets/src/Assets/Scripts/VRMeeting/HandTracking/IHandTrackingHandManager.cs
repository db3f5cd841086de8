using UnityEngine;

namespace CommonComponent.HandTracking
{
    /// <summary>
    /// One tracked hand of the hand tracking system.
    /// </summary>
    public abstract class IHandTrackingHandManager : MonoBehaviour
    {
        /// <summary>
        /// Whether the hand is seen by the tracking now.
        /// </summary>
        public abstract bool IsHandDetected { get; }
    }
}
