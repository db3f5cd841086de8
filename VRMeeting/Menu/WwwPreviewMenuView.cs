/*
 * Routes clicks on the web preview's named buttons to callbacks and switches which control bar is
 * visible. Each Create...Btn call stores a click callback and an inactive-click callback under a
 * fixed key. ClickBtn looks that key up and picks one of the two callbacks by the button's active
 * flag, which the Set...Active methods change. A button must be created before clicks or active
 * changes reach it, because unknown keys are ignored. ShowBar leaves at most one of the three bar
 * objects active, and every serialized reference is null-checked, so an unassigned one is skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The web preview's bars: the cast control bar (bookmark, cast, previous/next page, reload, search, back), the
    /// replace bar (search, back, accept) and the YouTube video bar (back, reload), the preview text and the loading
    /// sign. A button made inactive calls its inactive callback when clicked.
    /// </summary>
    public class WwwPreviewMenuView : MonoBehaviour
    {
        /// <summary>
        /// Which control bar ShowBar leaves active; None turns all three bars off.
        /// </summary>
        public enum Bar
        {
            None,
            Cast,
            Replace,
            YoutubeVideo,
        }

        /// <summary>
        /// State of one named button; active starts true, so a new button runs onClick until it is
        /// made inactive.
        /// </summary>
        private class Btn
        {
            public Action onClick;
            public Action onInactiveClick;
            public bool active = true;
        }

        [SerializeField] private TMPro.TextMeshProUGUI previewText;
        [SerializeField] private GameObject loadingGo;
        [SerializeField] private GameObject castBarGo;
        [SerializeField] private GameObject replaceBarGo;
        [SerializeField] private GameObject youtubeVideoBarGo;

        /// <summary>
        /// Buttons keyed by the fixed strings the Create methods pass; ClickBtn and SetBtnActive
        /// must use the same spelling, or they silently do nothing.
        /// </summary>
        private readonly Dictionary<string, Btn> btns = new Dictionary<string, Btn>();

        public void CreateBookmarkBtn(Action onClickCallback, Action onInactiveBtnClickCallback) { CreateBtn("Bookmark", onClickCallback, onInactiveBtnClickCallback); }
        public void CreateCastBtn(Action onClickCallback, Action onInactiveBtnClickCallback) { CreateBtn("Cast", onClickCallback, onInactiveBtnClickCallback); }
        public void CreatePrevPageBtn(Action onClickCallback, Action onInactiveBtnClickCallback) { CreateBtn("PrevPage", onClickCallback, onInactiveBtnClickCallback); }
        public void CreateNextPageBtn(Action onClickCallback, Action onInactiveBtnClickCallback) { CreateBtn("NextPage", onClickCallback, onInactiveBtnClickCallback); }
        public void CreateReloadBtn(Action onClickCallback, Action onInactiveBtnClickCallback) { CreateBtn("Reload", onClickCallback, onInactiveBtnClickCallback); }
        public void CreateSearchBtn(Action onClickCallback, Action onInactiveBtnClickCallback) { CreateBtn("Search", onClickCallback, onInactiveBtnClickCallback); }
        public void CreateBackBtn(Action onClickCallback, Action onInactiveBtnClickCallback) { CreateBtn("Back", onClickCallback, onInactiveBtnClickCallback); }
        public void CreateReplaceSearchBtn(Action onClickCallback, Action onInactiveBtnClickCallback) { CreateBtn("ReplaceSearch", onClickCallback, onInactiveBtnClickCallback); }
        public void CreateReplaceBackBtn(Action onClickCallback, Action onInactiveBtnClickCallback) { CreateBtn("ReplaceBack", onClickCallback, onInactiveBtnClickCallback); }
        public void CreateReplaceAcceptBtn(Action onClickCallback, Action onInactiveBtnClickCallback) { CreateBtn("ReplaceAccept", onClickCallback, onInactiveBtnClickCallback); }
        public void CreateYouTubeVideoBackBtn(Action onClickCallback, Action onInactiveBtnClickCallback) { CreateBtn("YouTubeVideoBack", onClickCallback, onInactiveBtnClickCallback); }
        public void CreateYouTubeVideoReloadBtn(Action onClickCallback, Action onInactiveBtnClickCallback) { CreateBtn("YouTubeVideoReload", onClickCallback, onInactiveBtnClickCallback); }

        private void CreateBtn(string name, Action onClick, Action onInactiveClick)
        {
            // Indexer assignment replaces any button of the same name, so creating it again resets
            // active to true and drops the old callbacks.
            btns[name] = new Btn { onClick = onClick, onInactiveClick = onInactiveClick };
        }

        /// <summary>
        /// The user clicks the named button (Bookmark, Cast, PrevPage, NextPage, Reload, Search, Back, ReplaceSearch,
        /// ReplaceBack, ReplaceAccept, YouTubeVideoBack, YouTubeVideoReload).
        /// </summary>
        public void ClickBtn(string name)
        {
            Btn btn;
            // A name that was never created is ignored instead of throwing.
            if (!btns.TryGetValue(name, out btn))
            {
                return;
            }
            if (btn.active)
            {
                // Null callbacks are skipped, so a button may be created with only one of its two
                // actions.
                btn.onClick?.Invoke();
            }
            else
            {
                btn.onInactiveClick?.Invoke();
            }
        }

        private void SetBtnActive(string name, bool active)
        {
            Btn btn;
            // Setting the flag of a button not yet created does nothing, and the value is not kept
            // for a later CreateBtn.
            if (btns.TryGetValue(name, out btn))
            {
                btn.active = active;
            }
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void SetPreviewText(string text)
        {
            if (previewText != null)
            {
                previewText.text = text;
            }
        }

        public void ShowLoading(bool inShow)
        {
            if (loadingGo != null)
            {
                loadingGo.SetActive(inShow);
            }
        }

        public void SetAllBtnsVisible(bool visible)
        {
        }

        public void ShowCastControlBar()
        {
            ShowBar(Bar.Cast);
        }

        public void ShowReplaceControlBar()
        {
            ShowBar(Bar.Replace);
        }

        public void ShowYoutubeVideoControlBar()
        {
            ShowBar(Bar.YoutubeVideo);
        }

        /// <summary>
        /// Each bar is switched by comparing it with the requested value, so only the requested bar
        /// stays on. For example, Bar.Replace turns the cast and YouTube bars off and the replace
        /// bar on.
        /// </summary>
        private void ShowBar(Bar bar)
        {
            if (castBarGo != null)
            {
                castBarGo.SetActive(bar == Bar.Cast);
            }
            if (replaceBarGo != null)
            {
                replaceBarGo.SetActive(bar == Bar.Replace);
            }
            if (youtubeVideoBarGo != null)
            {
                youtubeVideoBarGo.SetActive(bar == Bar.YoutubeVideo);
            }
        }

        public void SetBookmarkButtonActive(bool active)
        {
            SetBtnActive("Bookmark", active);
        }

        public void SetBookmarkButtonClicked()
        {
        }

        public void SetBookmarkButtonEnable(bool enable)
        {
        }

        public void SetCastButtonActive(bool active)
        {
            SetBtnActive("Cast", active);
        }

        public void SetCastButtonClicked()
        {
        }

        /// <summary>
        /// Switches the page navigation, reload and search buttons together; Bookmark, Cast and
        /// Back keep their own flags.
        /// </summary>
        public void SetWebViewControlBtnsActive(bool active)
        {
            SetBtnActive("PrevPage", active);
            SetBtnActive("NextPage", active);
            SetBtnActive("Reload", active);
            SetBtnActive("Search", active);
        }
    }
}
