/*
 * Renders a participant notification made of an avatar snapshot, a rich-text message and a
 * CanvasGroup fade. SetSnapshot stores a completion callback and asks the snapshot manager for the
 * image, and either load result invokes that callback. FadeIn and FadeOut share one coroutine
 * slot, so starting one stops the other.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Users;

namespace VRMeeting.Notification
{
    public class ParticipantInfoNotificationView : MonoBehaviour
    {
        [SerializeField] private Image snapshotImage = null;
        [SerializeField] private TextMeshProUGUI messageText = null;
        [SerializeField] private GameObject defaultSnapshotObj = null;
        [SerializeField] private GameObject snapshotObj = null;
        [SerializeField] private CanvasGroup canvasGroup = null;

        /// <summary>
        /// Replaced on every SetSnapshot call, so if two loads overlap, both results invoke the
        /// latest callback.
        /// </summary>
        private Action onRequestSnapshotFinished = null;
        private IEnumerator fadeCoroutine;

        public void SetSnapshot(User user, Action onRequestSnapshotFinished)
        {
            this.onRequestSnapshotFinished = onRequestSnapshotFinished;
            VRMeetingAvatarSnapshotManager.instance.LoadAvatarSnapshot(user, OnLoadAvatarSnapshotSucceeded, OnLoadAvatarSnapshotFailed);
        }

        public void SetMessage(string name, string message)
        {
            // No separator is inserted, so any space between the bold name and the message has to
            // come from the message text.
            messageText.text = string.Format("<b>{0}</b>{1}", name, message);
        }

        public void SetPersonalOfficeMessage(string[] names, string message)
        {
            // With null or empty names the text is shown unformatted, braces included. Otherwise
            // each name fills {0}, {1} and so on, in order.
            if (names != null && names.Length > 0)
            {
                message = string.Format(message, names);
            }
            messageText.text = message;
        }

        public void SetFormatMessage(string message, params string[] paramsStr)
        {
            messageText.text = string.Format(message, paramsStr);
        }

        public void SetAlpha(float alpha)
        {
            canvasGroup.alpha = alpha;
        }

        public void FadeIn()
        {
            // A fade-out stopped here never reaches its callback.
            if (fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
            }
            fadeCoroutine = FadeInCoroutine();
            StartCoroutine(fadeCoroutine);
        }

        public void FadeOut(Action callback)
        {
            if (fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
            }
            fadeCoroutine = FadeOutCoroutine(callback);
            StartCoroutine(fadeCoroutine);
        }

        #region Callback
        private void OnLoadAvatarSnapshotSucceeded(Texture2D texture, int genderIdx, bool isDefaultAvatar)
        {
            VRMeetingAvatarSnapshotManager.SetupAvatarTexture(texture, snapshotImage, genderIdx, isDefaultAvatar);
            // On failure these objects are left as they were, so whichever one was active keeps
            // showing.
            defaultSnapshotObj.SetActive(false);
            snapshotObj.SetActive(true);
            onRequestSnapshotFinished?.Invoke();
        }

        private void OnLoadAvatarSnapshotFailed(string errorMessage)
        {
            Debug.LogError("[ParticipantInfoNotificationView::OnLoadAvatarSnapshotFailed] Error message: " + errorMessage);
            onRequestSnapshotFinished?.Invoke();
        }
        #endregion

        #region private

        IEnumerator FadeInCoroutine()
        {
            // Each frame, alpha moves 10% of the remaining way to 1. From 0 it goes 0.1, 0.19,
            // 0.271 and passes 0.99 after 44 frames, then is snapped to exactly 1.
            while (canvasGroup.alpha <= 0.99f)
            {
                yield return null;
                canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 1f, 0.1f);
            }
            canvasGroup.alpha = 1f;
        }

        IEnumerator FadeOutCoroutine(Action callback)
        {
            // Mirrors the fade-in: from 1 it takes 44 frames to drop below 0.01. Then alpha is set
            // to 0 and the callback runs.
            while (canvasGroup.alpha >= 0.01f)
            {
                yield return null;
                canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 0f, 0.1f);
            }
            canvasGroup.alpha = 0f;
            callback?.Invoke();
        }
        #endregion
    }
}
