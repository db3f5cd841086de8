/*
 * Fades the view out to the fader manager's texture and back in around a load, counting fade-outs
 * so that a fade-in only runs after one. Both methods are coroutines that end only once their
 * given duration has passed, so callers can yield on them.
 */
using System.Collections;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Fades the player's view out to the loading view (the compositor) while scenes load, and back in.
    /// The fades run through VRMeetingScreenFaderManager.
    /// </summary>
    public class VRMeetingSteamVRCompositorController : MonoBehaviour
    {
        /// <summary>
        /// This fade-in length goes to the fader manager with every fade-out. The seconds passed to
        /// FadeInFromCompositor only set how long that method waits.
        /// </summary>
        private const float DefaultFadeInSeconds = 3f;

        private static VRMeetingSteamVRCompositorController _instance;

        // The fades out to the compositor not yet faded in: fading in a view that was not faded out (back to the lobby from
        // a room) leaves it as it is.
        private int fadesOut;

        public static VRMeetingSteamVRCompositorController instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<VRMeetingSteamVRCompositorController>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// The static is cleared only while it points here, so a newer instance set in its own
        /// Awake is kept.
        /// </summary>
        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        public IEnumerator FadeOutToCompositor(float fadeOutSeconds)
        {
            Debug.Log("[VRMeetingSteamVRCompositorController] Fade out to compositor: " + fadeOutSeconds + " s");
            fadesOut++;
            yield return VRMeetingScreenFaderManager.instance.AddScreenFaderCoroutine(this, fadeOutSeconds, DefaultFadeInSeconds, true);
            // After that it waits the full fade-out time again, so the caller resumes only once
            // the fade has had its time.
            yield return new WaitForSeconds(fadeOutSeconds);
        }

        public IEnumerator FadeInFromCompositor(float fadeInSeconds)
        {
            Debug.Log("[VRMeetingSteamVRCompositorController] Fade in from compositor: " + fadeInSeconds + " s");
            if (fadesOut > 0)
            {
                fadesOut--;
                VRMeetingScreenFaderManager.instance.FadeFromTextureToScreen(this);
            }
            yield return new WaitForSeconds(fadeInSeconds);
        }
    }
}
