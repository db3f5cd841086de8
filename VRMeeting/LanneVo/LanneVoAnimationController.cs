/*
 * Thin wrapper that forwards state crossfades and parameter writes to one Animator, used by the
 * pose states and gesture controller.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>Plays the avatar's layered animations: a state on a layer by name, and animator parameters.</summary>
    public class LanneVoAnimationController
    {
        private readonly Animator animator;

        public LanneVoAnimationController(Animator animator)
        {
            this.animator = animator;
        }

        public void Play(string stateName, float transitionDuration)
        {
            // Animator.CrossFade reads transitionDuration as a fraction of the state's length, not
            // seconds.
            animator.CrossFade(stateName, transitionDuration);
        }

        public void SetInteger(string name, int value)
        {
            animator.SetInteger(name, value);
        }

        public void SetFloat(string name, float value)
        {
            animator.SetFloat(name, value);
        }

        public void SetBool(string name, bool value)
        {
            animator.SetBool(name, value);
        }
    }
}
