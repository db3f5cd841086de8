/*
 * Base of one tracked hand. Subclasses report whether the hand is detected and may report
 * pinching. The class itself keeps the laser pointer's on/off state and shows or hides the ray
 * object to match it.
 */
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
        [SerializeField]
        private GameObject handObj;

        /// <summary>The tracked hand's object (the hand manager's own when no other is set).</summary>
        public GameObject HandObj
        {
            // Falls back to this component's own object when no hand object is assigned, so
            // callers never get null here.
            get { return handObj != null ? handObj : gameObject; }
        }

        /// <summary>Whether the hand pinches (thumb on index finger) now.</summary>
        public virtual bool IsPinching
        {
            // The base never pinches; only a subclass that overrides this can report a pinch.
            get { return false; }
        }

        /// <summary>The hand's laser ray object (the hand laser pointer is on it).</summary>
        public GameObject HandRayObj
        {
            get { return handRayObj; }
        }

        private bool isLaserPointerEnabled;

        /// <summary>Whether the hand's laser pointer is on (it shows while the hand is seen).</summary>
        public bool IsLaserPointerEnabled
        {
            get { return isLaserPointerEnabled; }
        }

        /// <summary>
        /// The flag is set even when no ray object is assigned, so the state and what is drawn can
        /// differ. The style argument is not read here.
        /// </summary>
        public void EnableLaserPointer(HandLaserPointerStyle style)
        {
            isLaserPointerEnabled = true;
            if (handRayObj != null)
            {
                handRayObj.SetActive(true);
            }
        }

        public void DisableLaserPointer()
        {
            // Clears the flag first, like EnableLaserPointer, so the state changes even without a
            // ray object.
            isLaserPointerEnabled = false;
            if (handRayObj != null)
            {
                handRayObj.SetActive(false);
            }
        }
    }
}
