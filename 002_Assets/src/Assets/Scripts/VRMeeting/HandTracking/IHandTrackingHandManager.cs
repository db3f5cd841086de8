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

        [SerializeField]
        private GameObject handRayObj;

        /// <summary>The hand's laser ray object (the hand laser pointer is on it).</summary>
        public GameObject HandRayObj
        {
            get { return handRayObj; }
        }

        /// <summary>Whether the hand's laser ray is shown now.</summary>
        public bool IsLaserPointerEnabled
        {
            get { return null != handRayObj && handRayObj.activeInHierarchy; }
        }
    }
}
