/*
 * Wraps the AudioSource that plays one remote player's voice; the reference is fixed at
 * construction.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// Audio of one other player in the voice session.
    /// </summary>
    public class SessionAudioInfo
    {
        public readonly AudioSource audioSource;

        public SessionAudioInfo(AudioSource audioSource)
        {
            this.audioSource = audioSource;
        }
    }
}
