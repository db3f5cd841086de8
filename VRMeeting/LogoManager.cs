/*
 * Holds one floor logo texture. LoadLogo first frees any texture held before, then decodes
 * StreamingAssets/FloorLogo.png into a new texture when the file exists and decodes. One frame
 * later it raises FloorLogoReadyEvent on the EventBus, whether or not a logo was found. Reset
 * destroys the texture this class owns, so callers should read Logo again rather than keep an old
 * reference.
 */
using System.Collections;
using System.IO;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events;

namespace VRMeeting
{
    /// <summary>
    /// The logo shown in the rooms of the current scene set (VRMeetingSceneManager.LogoManager); leaving the room
    /// resets it to none.
    /// </summary>
    public class LogoManager
    {
        private const string FloorLogoFile = "FloorLogo.png";

        public Texture2D Logo { get; private set; }

        public void Reset()
        {
            if (Logo != null)
            {
                Object.Destroy(Logo);
            }
            Logo = null;
        }

        /// <summary>
        /// Loads the floor logo the install ships (StreamingAssets/FloorLogo.png; none without the file) and tells
        /// it is ready the next frame.
        /// </summary>
        public void LoadLogo()
        {
            Reset();
            string path = Path.Combine(Application.streamingAssetsPath, FloorLogoFile);
            if (File.Exists(path))
            {
                // LoadImage replaces this starting size with the decoded image's own size, so the
                // 2x2 does not limit the logo.
                Texture2D logo = new Texture2D(2, 2);
                if (logo.LoadImage(File.ReadAllBytes(path)))
                {
                    Logo = logo;
                }
            }
            Debug.Log("[LogoManager] Floor logo " + (Logo != null ? "loaded" : "none"));
            VRMeetingSceneManager.instance.StartCoroutine(TellLogoReady());
        }

        private IEnumerator TellLogoReady()
        {
            // The event is raised on the next frame, not inside LoadLogo, and it is raised even
            // when Logo stayed null.
            yield return null;
            EventBus.TriggerEvent(new FloorLogoReadyEvent());
        }
    }
}
