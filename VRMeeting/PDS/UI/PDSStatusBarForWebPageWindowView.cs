/*
 * Status bar for a web page window that adds show and hide control over the url and search bars, a
 * bookmark menu, and two button groups for normal and video mode of which only one shows at a
 * time. Each setter first stores its state in a flag and then applies it to the serialized
 * GameObject, skipping any reference left unassigned, so the flags stay valid even when the
 * objects are missing.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// The status bar of a web page window: the common bar plus the url/search bar, the bookmark menu and the video
    /// mode buttons.
    /// </summary>
    public class PDSStatusBarForWebPageWindowView : PDSStatusBarBaseView
    {
        [SerializeField] private GameObject urlBarGo;
        [SerializeField] private GameObject searchBarGo;
        [SerializeField] private GameObject bookmarkMenuGo;
        [SerializeField] private GameObject normalModeBtnsGo;
        [SerializeField] private GameObject videoModeBtnsGo;

        private bool isBookmarkMenuEnable = false;
        private bool isVideoMode = false;

        public bool IsBookmarkMenuEnable { get { return isBookmarkMenuEnable; } }

        public void SetBookmarkMenuEnable(bool inEnable)
        {
            isBookmarkMenuEnable = inEnable;
            if (null != bookmarkMenuGo)
            {
                bookmarkMenuGo.SetActive(inEnable);
            }
        }

        public void ToggleBookmarkMenu()
        {
            // Toggling flips the stored flag, not the object's current active state, and then
            // applies the new value.
            SetBookmarkMenuEnable(!isBookmarkMenuEnable);
        }

        public void ForceDisableAllUrlAndSearchBar()
        {
            if (null != urlBarGo)
            {
                urlBarGo.SetActive(false);
            }
            if (null != searchBarGo)
            {
                searchBarGo.SetActive(false);
            }
        }

        /// <summary>
        /// Shows only the title (no url bar), as a presentation of the page.
        /// </summary>
        public void SetOnlyTitleText()
        {
            // The bars are hidden before the title is re-enabled, so the title is what stays
            // visible.
            ForceDisableAllUrlAndSearchBar();
            ReEnableTitleText();
        }

        public void SetBtnsToNormalMode()
        {
            isVideoMode = false;
            SetModeBtns();
        }

        public void SetBtnsToVideoMode()
        {
            isVideoMode = true;
            SetModeBtns();
        }

        public void UnCastToScreenBtnToNormal(int inScreenIndex)
        {
            SetCastToScreenBtnToNormal(inScreenIndex);
        }

        private void SetModeBtns()
        {
            // Exactly one group is shown: video mode true hides the normal buttons and shows the
            // video ones, and false does the reverse.
            if (null != normalModeBtnsGo)
            {
                normalModeBtnsGo.SetActive(!isVideoMode);
            }
            if (null != videoModeBtnsGo)
            {
                videoModeBtnsGo.SetActive(isVideoMode);
            }
        }
    }
}
