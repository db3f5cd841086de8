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

        private bool isLaserPointerEnabled;

        private HandLaserPointerStyle laserPointerStyle;

        /// <summary>Whether the hand's laser pointer is on (it shows while the hand is seen).</summary>
        public bool IsLaserPointerEnabled
        {
            get { return isLaserPointerEnabled; }
        }

        public void EnableLaserPointer(HandLaserPointerStyle style)
        {
            laserPointerStyle = style;
            isLaserPointerEnabled = true;
            if (handRayObj != null)
            {
                handRayObj.SetActive(true);
            }
        }

        public void DisableLaserPointer()
        {
            isLaserPointerEnabled = false;
            if (handRayObj != null)
            {
                handRayObj.SetActive(false);
            }
        }
    }
}
