/*
 * Drives the movie window's player widgets from outside calls: the time bar and its texts, the
 * play/pause pair, the volume bar, the blocker, and the stopped and error panels. Play time and
 * duration are kept here and shared by both directions of the time bar. SetDuration must come
 * before SetCurrentPlayTime for the bar to move, since the bar stands at time divided by duration,
 * while a drag of the bar turns that fraction back into a time. Every widget reference may be
 * unset, and each setter then skips that widget.
 */
using HTCMoviePlayer;
using UnityEngine;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// The movie window's player: the plane the movie is drawn on, play/pause button, play time bar and duration,
    /// volume and mute, the loading blocker and the stopped / error panels.
    /// </summary>
    public class PDSContentWindowMovMenuView : MonoBehaviour
    {
        [SerializeField] private GameObject moviePlane;
        [SerializeField] private GameObject playBtnGo;
        [SerializeField] private GameObject pauseBtnGo;
        [SerializeField] private GameObject blockerGo;
        [SerializeField] private GameObject videoStoppedGo;
        [SerializeField] private GameObject videoErrorPanelGo;
        [SerializeField] private TMPro.TextMeshProUGUI videoErrorTitleText;
        [SerializeField] private TMPro.TextMeshProUGUI videoErrorInfoText;
        [SerializeField] private TMPro.TextMeshProUGUI currentTimeText;
        [SerializeField] private TMPro.TextMeshProUGUI durationText;
        [SerializeField] private UnityEngine.UI.Slider playTimeBar;
        [SerializeField] private UnityEngine.UI.Slider volumeBar;

        /// <summary>
        /// Seconds, written both by the player through SetCurrentPlayTime and by a drag through
        /// OnPlayTimeBarValueChanged; whichever ran last is what GetCurrentPlayTime returns.
        /// </summary>
        private float currentPlayTime = 0f;
        private float duration = 0f;
        private bool isPlaying = false;

        public GameObject MoviePlane { get { return moviePlane; } }

        public float GetCurrentPlayTime()
        {
            return currentPlayTime;
        }

        /// <summary>
        /// Sets the play time (seconds) the bar and its text stand at; not while the user drags the bar (isUpdate false),
        /// so it stays where he holds it until he lets go.
        /// </summary>
        public void SetCurrentPlayTime(float seconds, bool isUpdate = true)
        {
            if (!isUpdate)
            {
                return;
            }
            // Negative times are clamped to zero, e.g. -1.5 is kept and shown as 00:00:00.
            currentPlayTime = Mathf.Max(0f, seconds);
            if (currentTimeText != null)
            {
                currentTimeText.text = ToTimeText(currentPlayTime);
            }
            // With no duration yet (0) the bar stays where it is rather than dividing by zero;
            // e.g. 30 s of 120 s puts it at 0.25. SetValueWithoutNotify keeps this from raising
            // the slider's change event.
            if (playTimeBar != null && duration > 0f)
            {
                playTimeBar.SetValueWithoutNotify(currentPlayTime / duration);
            }
        }

        /// <summary>
        /// The user drags the time bar (0 to 1 of the duration): the play time it stands at follows.
        /// </summary>
        public void OnPlayTimeBarValueChanged(float value)
        {
            // The fraction is not clamped, and with duration 0 the time is always 0; e.g. 0.25 of
            // 120 s gives 30 s, shown as 00:00:30.
            currentPlayTime = value * duration;
            if (currentTimeText != null)
            {
                currentTimeText.text = ToTimeText(currentPlayTime);
            }
        }

        public void SetDuration(float seconds)
        {
            duration = seconds;
            if (durationText != null)
            {
                durationText.text = ToTimeText(seconds);
            }
        }

        /// <summary>
        /// Moves the volume bar, which tells the window (as a drag of it does).
        /// </summary>
        public void SetAudioVolume(int volume)
        {
            if (volumeBar != null)
            {
                // Out-of-range values are pinned, e.g. 130 becomes 100 and -5 becomes 0.
                volumeBar.value = Mathf.Clamp(volume, 0, 100);
            }
        }

        public void SetMute(bool inMute)
        {
        }

        public void SetBtnState(MovieTexture.State state)
        {
            // Only the Play state counts as playing; every other state shows the play button and
            // hides the pause button.
            isPlaying = state == MovieTexture.State.Play;
            SetActive(playBtnGo, !isPlaying);
            SetActive(pauseBtnGo, isPlaying);
        }

        public void SetPlayPauseBtnStateEnable(MovieTexture.State state)
        {
            SetBtnState(state);
        }

        public void SetPlayPauseBtnStateDisable()
        {
        }

        public void SetBlockerActive(bool inActive)
        {
            SetActive(blockerGo, inActive);
        }

        public void SetBlackTextureToMovieObj()
        {
            if (moviePlane == null)
            {
                return;
            }
            Renderer renderer = moviePlane.GetComponent<Renderer>();
            if (renderer != null)
            {
                // Renderer.material gives this renderer its own material instance, so only this
                // plane turns black.
                renderer.material.mainTexture = Texture2D.blackTexture;
            }
        }

        public void ShowVideoStopped(bool inShow)
        {
            SetActive(videoStoppedGo, inShow);
        }

        public void ShowVideoErrorPanel(bool inShow, string title, string info)
        {
            // The texts are written even when the panel is hidden, so the title and info last
            // passed stay on it.
            SetActive(videoErrorPanelGo, inShow);
            if (videoErrorTitleText != null)
            {
                videoErrorTitleText.text = title;
            }
            if (videoErrorInfoText != null)
            {
                videoErrorInfoText.text = info;
            }
        }

        private static string ToTimeText(float seconds)
        {
            // Truncates to whole seconds, and hours are not wrapped: 3725.9 s gives 3725, shown as
            // 01:02:05, and 360000 s shows as 100:00:00.
            int s = (int)seconds;
            return string.Format("{0:00}:{1:00}:{2:00}", s / 3600, (s / 60) % 60, s % 60);
        }

        private static void SetActive(GameObject go, bool active)
        {
            if (go != null)
            {
                go.SetActive(active);
            }
        }
    }
}
