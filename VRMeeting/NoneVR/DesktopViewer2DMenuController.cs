/*
 * Gives other code the UI camera and turns the corner logos, the sync logo and the mirror message
 * on or off. The message text's authored content is captured when the menu model is created, so
 * the text can later be blanked and put back.
 */
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR
{
    /// <summary>
    /// The desktop viewer's 2D menu: the camera the state canvases are drawn with, the corner logos, the sync
    /// logo, the message text and the mirror message.
    /// </summary>
    public class DesktopViewer2DMenuController : MenuController
    {
        [SerializeField]
        private Camera uiCamera = null;
        [SerializeField]
        private GameObject syncLogo = null;
        [SerializeField]
        private GameObject viveLogo = null;
        [SerializeField]
        private GameObject viveSyncLogo = null;
        [SerializeField]
        private GameObject mirrorMsg = null;
        [SerializeField]
        private Text msgText = null;

        /// <summary>
        /// A copy of msgText's text taken in CreateMenuModel, which must run before
        /// SetMsgTextEmpty(false) can restore it.
        /// </summary>
        private string msg;

        public Camera UICamera => uiCamera;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
            if (msgText != null)
            {
                msg = msgText.text;
            }
        }

        public void ShowSyncLogo(bool bShow)
        {
            SetVisible(syncLogo, bShow);
        }

        public void ShowVIVELogo(bool bShow)
        {
            SetVisible(viveLogo, bShow);
        }

        public void ShowVIVESyncLogo(bool bShow)
        {
            SetVisible(viveSyncLogo, bShow);
        }

        public void SetMirrorMsgActive(bool isActive)
        {
            SetVisible(mirrorMsg, isActive);
        }

        /// <summary>
        /// true clears the text; false writes the saved copy back. Without a message label, nothing
        /// happens.
        /// </summary>
        public void SetMsgTextEmpty(bool isEmpty)
        {
            if (msgText != null)
            {
                msgText.text = isEmpty ? string.Empty : msg;
            }
        }

        /// <summary>
        /// A null object is skipped, and SetActive runs only when the state actually changes.
        /// </summary>
        private static void SetVisible(GameObject obj, bool value)
        {
            if (obj != null && obj.activeSelf != value)
            {
                obj.SetActive(value);
            }
        }
    }
}
