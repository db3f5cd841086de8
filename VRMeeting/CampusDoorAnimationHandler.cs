/*
 * Plays the Animator's open state the first time Pointed is called. isOpen makes every later call
 * return early, and nothing here closes the door again.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// A door of the campus scene that opens when the teleport parabola points at it.
    /// </summary>
    public class CampusDoorAnimationHandler : MonoBehaviour
    {
        [SerializeField]
        private string openStateName = "Open";

        private bool isOpen;

        public void Pointed()
        {
            if (isOpen)
            {
                return;
            }
            // Set before the Animator lookup, so a door without an Animator is still marked open.
            isOpen = true;
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.Play(openStateName);
            }
        }
    }
}
