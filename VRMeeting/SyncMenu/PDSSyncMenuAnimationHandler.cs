/*
 * Fires the Close trigger on the assigned animator. The animator needs a trigger parameter with
 * that name, and nothing happens when no animator is set.
 */
using UnityEngine;

namespace VRMeeting.SyncMenu
{
    /// <summary>
    /// Plays the sync menu's animations on its animator.
    /// </summary>
    public class PDSSyncMenuAnimationHandler : MonoBehaviour
    {
        private const string closeTrigger = "Close";

        [SerializeField]
        private Animator animator;

        public void PlayMenuCloseAnimation()
        {
            if (animator != null)
            {
                animator.SetTrigger(closeTrigger);
            }
        }
    }
}
