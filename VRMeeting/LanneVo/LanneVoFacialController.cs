/*
 * Base for faces driven without a tracker; Initialize must run before UpdateController, which
 * subclasses implement.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>Plays the avatar's facial expressions (blinks, talking mouth) when no tracker drives the face.</summary>
    public abstract class LanneVoFacialController : MonoBehaviour
    {
        protected LanneVoController avatarController;
        /// <summary>
        /// Set by StartSpeaking and StopSpeaking and read by subclasses each update.
        /// </summary>
        protected bool isSpeaking;

        public virtual void Initialize(LanneVoController avatarController)
        {
            this.avatarController = avatarController;
        }

        public abstract void UpdateController();

        public virtual void Deinitialize()
        {
        }

        public void StartSpeaking()
        {
            isSpeaking = true;
        }

        public void StopSpeaking()
        {
            isSpeaking = false;
        }
    }
}
