/*
 * Animates one alpha value between the scene (0) and the fade color or texture (1), with at most
 * one coroutine running at a time. Both Begin methods go through StartFade, which stops any
 * running fade and starts the new one from the current alpha, so reversing mid-fade carries on
 * from that point. Only the fade back to the scene calls fadeToScreenCompleteFunc when it ends.
 */
using System;
using System.Collections;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Fades one eye camera's view to a color or texture (fadeOutDuration) and back to the scene (fadeInDuration).
    /// alpha is how much of the fade color/texture covers the view (0: scene, 1: covered).
    /// </summary>
    public class ScreenFader : MonoBehaviour
    {
        public Texture2D fadeTexture;
        public Color fadeColor = Color.black;
        public float fadeOutDuration;
        public float fadeInDuration;
        public Action fadeToScreenCompleteFunc;

        private float alpha;
        private Coroutine fadeCoroutine;

        public void BeginFadeFromScreenToTexture()
        {
            StartFade(1f, fadeOutDuration, null);
        }

        public void BeginFadeFromTextureToScreen()
        {
            StartFade(0f, fadeInDuration, fadeToScreenCompleteFunc);
        }

        /// <summary>
        /// Stops a fade in either direction. Alpha is left part-way and that fade's callback is
        /// skipped.
        /// </summary>
        public void StopFadeFromTextureToScreen()
        {
            if (fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
                fadeCoroutine = null;
            }
        }

        private void StartFade(float target, float duration, Action onComplete)
        {
            StopFadeFromTextureToScreen();
            fadeCoroutine = StartCoroutine(FadeCoroutine(target, duration, onComplete));
        }

        private IEnumerator FadeCoroutine(float target, float duration, Action onComplete)
        {
            // The fade starts from the current alpha, not from the opposite end. Example: at alpha
            // 0.4, a fade to 0 over 1 s reaches 0.2 after 0.5 s.
            float from = alpha;
            float time = 0f;
            // With a zero or negative duration the loop is skipped and alpha jumps straight to
            // target.
            while (time < duration)
            {
                time += Time.deltaTime;
                alpha = Mathf.Lerp(from, target, Mathf.Clamp01(time / duration));
                yield return null;
            }
            alpha = target;
            fadeCoroutine = null;
            Debug.LogFormat("[ScreenFader] {0} faded {1}", gameObject.name, target > 0 ? "out to the fade texture" : "in to the scene");
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
