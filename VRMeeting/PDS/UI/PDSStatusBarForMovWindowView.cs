/*
 * Adds a 360 mode button to the common status bar and shows it only while the video is flagged as
 * 360.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// The status bar of a movie window: the common bar plus the 360 mode button (shown for a 360 video).
    /// </summary>
    public class PDSStatusBarForMovWindowView : PDSStatusBarBaseView
    {
        [SerializeField] private GameObject video360BtnGo;

        private bool isVideo360 = false;

        /// <summary>
        /// The flag is stored even when no button is assigned.
        /// </summary>
        public void SetVideoIs360(bool is360)
        {
            isVideo360 = is360;
            if (video360BtnGo != null)
            {
                video360BtnGo.SetActive(is360);
            }
        }
    }
}
