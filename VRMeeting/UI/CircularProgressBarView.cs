/*
 * Drives a radial Image's fill amount from a stored progress value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.UI
{
    /// <summary>
    /// A ring filling up round the hand while a pinch is held long enough to start teleporting.
    /// </summary>
    public class CircularProgressBarView : MonoBehaviour
    {
        /// <summary>
        /// This is optional: with no image assigned, progress is still clamped and stored, but
        /// nothing is drawn.
        /// </summary>
        [SerializeField]
        private Image progressImage;

        private float progress;

        /// <summary>0 (empty) to 1 (full).</summary>
        public void SetProgress(float value)
        {
            // Out-of-range input is clamped, so 1.4 fills the ring and -0.2 empties it.
            progress = Mathf.Clamp01(value);
            if (progressImage != null)
            {
                progressImage.fillAmount = progress;
            }
        }
    }
}
