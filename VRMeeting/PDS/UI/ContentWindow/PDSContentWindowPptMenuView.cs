/*
 * Switches a slides window between its image root and its movie plane, and mirrors volume and mute
 * state on the audio bar. All show and hide calls go through SetShown, which skips fields left
 * unassigned in the inspector.
 */
using UnityEngine;
using qn = VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.PDS.UI.ContentWindow
{
    // The look of a slides window: the slide image, or the movie plane while the slides play as a stream, and the
    // audio bar (volume and mute).
    public class PDSContentWindowPptMenuView : PDSUiStackObjView
    {
        [SerializeField] private GameObject imageRoot;
        [SerializeField] private GameObject moviePlane;
        [SerializeField] private UnityEngine.UI.Slider volumeSlider;
        [SerializeField] private qn.InteractButton muteBtn;
        [SerializeField] private qn.InteractButton unMuteBtn;

        public GameObject MoviePlane
        {
            get { return moviePlane; }
        }

        /// <summary>
        /// Hides the image before showing the movie plane, so the two are never active together
        /// after the call.
        /// </summary>
        public void ShowVideo()
        {
            SetShown(imageRoot, false);
            SetShown(moviePlane, true);
        }

        public void ShowImage()
        {
            SetShown(moviePlane, false);
            SetShown(imageRoot, true);
        }

        // inVolume: 0 to 100.
        public void SetAudioVolume(int inVolume)
        {
            // A missing slider is skipped. Out-of-range input is clamped: 150 becomes 100 and -5
            // becomes 0.
            if (null != volumeSlider)
                volumeSlider.value = Mathf.Clamp(inVolume, 0, 100);
        }

        /// <summary>
        /// Exactly one of the two buttons is active. With inMute true the unmute button shows and
        /// the mute button hides; with false it is the other way round.
        /// </summary>
        public void SetMute(bool inMute)
        {
            if (null != muteBtn)
                muteBtn.gameObject.SetActive(!inMute);
            if (null != unMuteBtn)
                unMuteBtn.gameObject.SetActive(inMute);
        }

        /// <summary>
        /// Null-tolerant wrapper, so a view with only some parts wired still works.
        /// </summary>
        private static void SetShown(GameObject inGo, bool inShow)
        {
            if (null != inGo)
                inGo.SetActive(inShow);
        }
    }
}
