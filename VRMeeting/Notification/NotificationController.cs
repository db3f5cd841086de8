/*
 * Fades one toast's CanvasGroup between hidden and shown; Awake starts it hidden. Only one fade
 * runs at a time: a new FadeIn or FadeOut stops the running fade and continues from the current
 * alpha. A callback passed to FadeOut runs only if that fade completes. The icon, message and
 * color properties are only held here; Message also appears in the log line.
 */
using System;
using System.Collections;
using UnityEngine;

namespace VRMeeting.Notification
{
    /// <summary>
    /// One toast: its icon, message and colors, faded in and out through its CanvasGroup.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class NotificationController : MonoBehaviour
    {
        private const float FadeSeconds = 0.3f;

        private CanvasGroup canvasGroup;
        private Coroutine fadeCoroutine;

        public Texture IconTexture { get; set; }

        public Color IconColor { get; set; }

        public string Message { get; set; }

        public Color TextColor { get; set; }

        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            // Starts invisible so that a FadeIn called right after instantiation rises from 0.
            canvasGroup.alpha = 0f;
        }

        public void FadeIn()
        {
            Fade(1f, null);
        }

        public void FadeOut(Action fadeOutCompleteCallback)
        {
            Fade(0f, fadeOutCompleteCallback);
        }

        private void Fade(float targetAlpha, Action onComplete)
        {
            if (fadeCoroutine != null)
            {
                // A stopped fade never reaches its callback, so a FadeOut interrupted by a FadeIn
                // never destroys the toast.
                StopCoroutine(fadeCoroutine);
            }
            fadeCoroutine = StartCoroutine(FadeCoroutine(targetAlpha, onComplete));
        }

        private IEnumerator FadeCoroutine(float targetAlpha, Action onComplete)
        {
            float from = canvasGroup.alpha;
            float time = 0f;
            while (time < FadeSeconds)
            {
                time += Time.deltaTime;
                // Lerp clamps t to 1, so overshooting on the last frame is harmless; from alpha
                // 0.4 toward 1, halfway through (0.15 s) gives 0.7.
                canvasGroup.alpha = Mathf.Lerp(from, targetAlpha, time / FadeSeconds);
                yield return null;
            }
            canvasGroup.alpha = targetAlpha;
            fadeCoroutine = null;
            Debug.LogFormat("[NotificationController] \"{0}\" faded {1}", Message, targetAlpha > 0 ? "in" : "out");
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
