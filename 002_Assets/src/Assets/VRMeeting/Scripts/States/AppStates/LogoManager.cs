using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The logo shown in the rooms of the current scene set (VRMeetingSceneManager.LogoManager); leaving the room
    /// resets it to none.
    /// </summary>
    public class LogoManager
    {
        public Texture2D Logo { get; private set; }

        public void Reset()
        {
            if (Logo != null)
            {
                Object.Destroy(Logo);
            }
            Logo = null;
        }
    }
}
