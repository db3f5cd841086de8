/*
 * Reaches the scene's single hand tracking component through a static lookup and exposes the two
 * hand managers assigned to it in the inspector. Both managers are optional, so every read of them
 * checks for null first. Hand detection is read live from the managers on each access; it is not
 * cached. Input settings live in one HandTrackingInput object that is created with the component
 * and is never replaced.
 */
using UnityEngine;

namespace CommonComponent.HandTracking
{
    /// <summary>
    /// The hand tracking of the headset: its two hands (none on a device without hand tracking) and when it is active.
    /// </summary>
    public class HandTrackingSystem : MonoBehaviour
    {
        public enum HandTrackingActiveMode
        {
            Disable,
            Auto,
            AlwaysEnable,
        }

        /// <summary>
        /// When hand tracking runs: never, when the controllers are put down, or always.
        /// </summary>
        public static HandTrackingActiveMode ActiveMode { get; set; } = HandTrackingActiveMode.Auto;

        /// <summary>
        /// Cache for the lookup; it stays null until instance is first read.
        /// </summary>
        private static HandTrackingSystem handTrackingSystem;

        public static HandTrackingSystem instance
        {
            get
            {
                // Unity's null check also treats a destroyed component as null, so a destroyed
                // system is looked up again. When no system exists, the scene is scanned on every
                // read and null comes back.
                if (handTrackingSystem == null)
                {
                    handTrackingSystem = FindObjectOfType(typeof(HandTrackingSystem)) as HandTrackingSystem;
                }
                return handTrackingSystem;
            }
        }

        [SerializeField]
        private IHandTrackingHandManager leftHandManager;
        [SerializeField]
        private IHandTrackingHandManager rightHandManager;

        public IHandTrackingHandManager LeftHandManager
        {
            get { return leftHandManager; }
        }

        public IHandTrackingHandManager RightHandManager
        {
            get { return rightHandManager; }
        }

        private readonly HandTrackingInput input = new HandTrackingInput();

        /// <summary>How the tracked hands give input (touching UI with a finger or pointing a laser).</summary>
        public HandTrackingInput Input
        {
            get { return input; }
        }

        /// <summary>
        /// Whether the tracking sees either hand now (the user is using hands rather than controllers).
        /// </summary>
        public bool IsDetectedHandTracking
        {
            get
            {
                // A missing manager counts as an undetected hand, so with both unset this is
                // false.
                return (leftHandManager != null && leftHandManager.IsHandDetected)
                    || (rightHandManager != null && rightHandManager.IsHandDetected);
            }
        }
    }
}
