/*
 * Plays one voice-over at a time on an AudioSource added in Awake. PlayVoice cancels any waiting
 * or playing voice, then a coroutine waits, loads the clip, plays it, waits for the clip's length
 * and raises VoiceOverPlayedEvent on the event bus.
 */
using System.Collections;
using CommonComponent;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Plays the tutorial's voice-overs (clips under Resources/VoiceOver) after a delay and tells when one has played.
    /// </summary>
    public class VoiceOverController : MonoBehaviour
    {
        private const string voiceOverFolder = "VoiceOver/";

        private AudioSource audioSource;
        private Coroutine playing;

        private void Awake()
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;
        }

        public void PlayVoice(string voiceName, float delaySeconds)
        {
            StopVoice();
            playing = StartCoroutine(PlayVoiceCoroutine(voiceName, delaySeconds));
        }

        public void StopVoice()
        {
            if (playing != null)
            {
                StopCoroutine(playing);
                playing = null;
            }
            audioSource.Stop();
        }

        private IEnumerator PlayVoiceCoroutine(string voiceName, float delaySeconds)
        {
            yield return new WaitForSeconds(delaySeconds);
            // An empty name, or a clip absent from Resources, still reaches the event after the
            // delay, so whatever waits on the event moves on.
            AudioClip clip = string.IsNullOrEmpty(voiceName) ? null : Resources.Load<AudioClip>(voiceOverFolder + voiceName);
            if (clip != null)
            {
                audioSource.clip = clip;
                audioSource.Play();
                yield return new WaitForSeconds(clip.length);
            }
            // Cleared before the event, so a handler that calls PlayVoice does not stop this
            // finishing coroutine.
            playing = null;
            EventBus.TriggerEvent(new VoiceOverPlayedEvent(voiceName));
        }
    }
}
